/*
 * Adds the write side of the transfer interface on top of GetUtil, reusing its stored database
 * location, its services and its principal handling. Library creation and deletion run through
 * InitDBLocation and the knowledge-library service. Content changes convert proxy objects with
 * Conversion.ClientToServer inside a principal scoped to the named library.
 */
using System;
using Connectivity.Content.Services;
using Connectivity.Core.DataAccess;
using Connectivity.Core.Services;
using Connectivity.Core.Security;

namespace DCServerProxies;

public class SetUtil : GetUtil, ProxyContent.TransferInterface.ISetContent
{
	public bool IsCCAdmin()
	{
		return true;
	}

	public void CreateLibrary(string libName, Guid libGuid)
	{
		// NOTE: no partitioning in AI2027, and partition id is always "AI2027"
		InitDBLocation();
		// New libraries are always registered under the fixed partition constant; the caller
		// supplies no partition.
		KnowledgeLibService.AddKnowledgeLibrary(libName, libGuid, CURRENT_PARTITION);
	}

	public void DeleteLibrary(string libName)
	{
		InitDBLocation();
		KnowledgeLibService.DeleteKnowledgeLibrary(libName);
	}

	public void AddCategoryDomain(string libName, ProxyContent.Content.Domain domain)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			// The service receives the inverse of the proxy's IsVisible flag.
			ContentService.AddCategoryDomain(domain.Name, !domain.IsVisible);
		}
	}

	public void AddCategories(string libName, ProxyContent.Content.Category[] categories, string domainName)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			ContentService.AddCategories(domainName, Conversion.ClientToServer(categories));
		}
	}

	public void AddFamily(string libName, string lang, Guid familyId, Guid srcLibraryId, Guid srcFamilyId,
		Guid srcRevisionId, bool srcActive,
		ProxyContent.Content.FamilyAspect[] aspects, byte[][] aspectBlobs)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			// Conversion pairs aspects and aspectBlobs by index, so aspectBlobs needs at least as
			// many entries as aspects.
			ContentService.AddFamilyFromLibrary(lang, familyId, srcLibraryId, srcFamilyId, srcRevisionId, srcActive,
				Conversion.ClientToServer(aspects, aspectBlobs));
		}
	}

	public void UpdateLibraryInfo(string libName, ProxyContent.Content.LibraryInfo info)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			// The effective partition id is updated through its own call before the rest of the
			// library info, and both calls run under the same library principal.
			ContentService.UpdateLibraryEffecPartitionId(info.EffectivePartitionId);
			ContentService.UpdateLibraryInfo(Conversion.ClientToServer(info));
		}
	}

	public void UpdateDerivedFamilyLink(string libName, Guid familyId, long srcLibraryId, Guid srcRevisionid,
		bool active)
	{
		using (SystemPrincipal.Assign(SystemPrincipal.CurrentPrincipal.Token, m_DCDBLocation, libName))
		{
			// srcLibraryId is a long here, unlike the Guid source library id that AddFamily takes.
			ContentService.UpdateDerivedFamilyLink_BumpRevision(familyId, srcLibraryId, srcRevisionid, active);
		}
	}
}
