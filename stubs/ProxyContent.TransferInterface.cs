// Stands in for the client's content-transfer contract that GetUtil and SetUtil implement.
using System;
using ProxyContent.Content;

namespace ProxyContent.TransferInterface;

public interface IGetContent
{
	void SignIn(string userName, string userPassword, string dbLocation, string remoteHost);
	void AnoymousSignIn(string dbLocation);
	void WASignIn(string knowledgeVault, string remoteHost);
	string GetCurPartition();
	KnowledgeLibrary.KnowledgeLibrary[] GetAllLibraries();
	KnowledgeLibrary.KnowledgeLibrary[] GetLibrariesByCurPartition();
	LibraryInfo GetLibraryInfo(string libName);
	TableOfContents GetTOC(string libName, string lang);
	Domain[] GetCategoryDomains(string libName);
	Category[] GetCategories(string libName, string domainName, string lang);
	FamilyAspect[] GetAllFamilyAspects(string libName, Guid familyId, out byte[][] aspectData);
	Family GetFamilyByGuid(string libName, Guid familyId);
	FamilyAspect GetFamilyAspect(string libName, Guid familyId, string aspectName, string index, out byte[] aspectData);
	bool IsUnmigratedLegacyLibrary(string libName);
}

public interface ISetContent
{
	bool IsCCAdmin();
	void CreateLibrary(string libName, Guid libGuid);
	void DeleteLibrary(string libName);
	void AddCategoryDomain(string libName, Domain domain);
	void AddCategories(string libName, Category[] categories, string domainName);
	void AddFamily(string libName, string lang, Guid familyId, Guid srcLibraryId, Guid srcFamilyId, Guid srcRevisionId,
		bool srcActive, FamilyAspect[] aspects, byte[][] aspectBlobs);
	void UpdateLibraryInfo(string libName, LibraryInfo info);
	void UpdateDerivedFamilyLink(string libName, Guid familyId, long srcLibraryId, Guid srcRevisionid, bool active);
}
