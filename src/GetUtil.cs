/*
 * Serves the read side of the content transfer interface by calling the server's knowledge-library
 * and content services and converting their results through Conversion. Sign-in only records the
 * database location. Library-wide calls push that location into the current principal through
 * InitDBLocation, while per-library calls wrap each service call in a principal assigned for that
 * location and library, which is disposed when the using block ends. Until a sign-in method runs,
 * the stored location is null.
 */
using System;
using Connectivity.Content.Services;
using Connectivity.Core.DataAccess;
using Connectivity.Core.Security;
using Connectivity.Core.Services;

namespace DCServerProxies;

public class GetUtil : ProxyContent.TransferInterface.IGetContent, IDisposable
{
	/// <summary>
	/// Fixed partition id shared with Conversion and SetUtil; GetCurPartition and every converted
	/// library report it.
	/// </summary>
	internal const string CURRENT_PARTITION = "AI2027";

	/// <summary>
	/// Database location recorded at sign-in and read by InitDBLocation and by each per-library
	/// principal assignment.
	/// </summary>
	protected string m_DCDBLocation;

	public GetUtil()
	{
	}

	public void Dispose()
	{
	}

	/// <summary>
	/// Each access creates and decorates a new service, so no service instance is shared between
	/// calls.
	/// </summary>
	protected static IKnowledgeLibraryService KnowledgeLibService =>
		ServiceDecorator<IKnowledgeLibraryService>.Decorate(new KnowledgeLibraryService());

	protected static IContentService ContentService => ServiceDecorator<IContentService>.Decorate(new ContentService());

	protected void InitDBLocation()
	{
		// Creates a principal on first use so the location can be set on it; later calls reuse the
		// existing principal and overwrite its location.
		if (SystemPrincipal.CurrentPrincipal == null)
			SystemPrincipal.Assign();

		SystemPrincipal.CurrentPrincipal.SetDBLocation(m_DCDBLocation);
	}

	/// <summary>
	/// Stores the database location for later calls; the other arguments are not read here.
	/// </summary>
	public void SignIn(string userName, string userPassword, string dbLocation, string remoteHost)
	{
		m_DCDBLocation = dbLocation;
	}

	public void AnoymousSignIn(string dbLocation)
	{
		m_DCDBLocation = dbLocation;
	}

	public void WASignIn(string knowledgeVault, string remoteHost)
	{
		throw new NotSupportedException();
	}

	public string GetCurPartition()
	{
		return CURRENT_PARTITION;
	}

	public ProxyContent.KnowledgeLibrary.KnowledgeLibrary[] GetAllLibraries()
	{
		InitDBLocation();
		return Conversion.ServerToClient_KnowledgeLibrary(KnowledgeLibService.GetAllKnowledgeLibraries());
	}

	public ProxyContent.KnowledgeLibrary.KnowledgeLibrary[] GetLibrariesByCurPartition()
	{
		// NOTE: no partitioning in AI2027, and partition id is always "AI2027"
		return GetAllLibraries();
	}

	public ProxyContent.Content.LibraryInfo GetLibraryInfo(string libName)
	{
		// A null or empty name returns a new empty LibraryInfo without calling the service.
		if (string.IsNullOrEmpty(libName))
			// return empty object
			return new ProxyContent.Content.LibraryInfo();

		// Reads CurrentPrincipal.Token, so a principal must already exist, for example after a
		// library-wide call has run InitDBLocation. The using block limits the library-specific
		// principal to this single service call.
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetLibraryInfo());
		}
	}

	public ProxyContent.Content.TableOfContents GetTOC(string libName, string lang)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetTableOfContents2(lang));
		}
	}

	public ProxyContent.Content.Domain[] GetCategoryDomains(string libName)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetCategoryDomains());
		}
	}

	public ProxyContent.Content.Category[] GetCategories(string libName, string domainName, string lang)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetCategories(domainName, lang));
		}
	}

	public ProxyContent.Content.FamilyAspect[] GetAllFamilyAspects(string libName, Guid familyId,
		out byte[][] aspectData)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient_FamilyAspect(ContentService.GetAllFamilyAspects(familyId), out aspectData);
		}
	}

	public ProxyContent.Content.Family GetFamilyByGuid(string libName, Guid familyId)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetFamilyByMoniker(familyId));
		}
	}

	public ProxyContent.Content.FamilyAspect GetFamilyAspect(string libName, Guid familyId, string aspectName,
		string index, out byte[] aspectData)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			return Conversion.ServerToClient(ContentService.GetFamilyAspect(familyId, aspectName, index), out aspectData);
		}
	}

	public bool IsUnmigratedLegacyLibrary(string libName)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			// Only a NeedsUpdate result of 3 counts as an unmigrated legacy library; any other
			// value returns false.
			return ContentService.NeedsUpdate() == 3;
		}
	}
}
