// Stands in for the content server's content service: the content of the principal's library.
using System;
using System.Collections;
using System.Linq;
using Connectivity.Content.Objects;
using Connectivity.Core.DataAccess;
using Connectivity.Core.Security;
using TOC = Connectivity.Content.Objects.TOC;

namespace Connectivity.Content.Services;

public interface IContentService
{
	LibraryInfo GetLibraryInfo();
	void UpdateLibraryInfo(LibraryInfo info);
	void UpdateLibraryEffecPartitionId(string effectivePartitionId);
	void AddCategoryDomain(string name, bool hidden);
	Domain[] GetCategoryDomains();
	void AddCategories(string domainName, CategoryList categories);
	CategoryList GetCategories(string domainName, string lang);
	void AddFamilyFromLibrary(string lang, Guid familyId, Guid srcLibraryId, Guid srcFamilyId, Guid srcRevisionId,
		bool srcActive, FamilyAspect[] aspects);
	Family GetFamilyByMoniker(Guid familyId);
	ArrayList GetAllFamilyAspects(Guid familyId);
	FamilyAspect GetFamilyAspect(Guid familyId, string aspectName, string index);
	void UpdateDerivedFamilyLink_BumpRevision(Guid familyId, long srcLibraryId, Guid srcRevisionId, bool active);
	TOC.TableOfContents GetTableOfContents2(string lang);
	int NeedsUpdate();
}

public class ContentService : IContentService
{
	static T Use<T>(Func<LibraryContent, Database, T> work)
	{
		var principal = SystemPrincipal.CurrentPrincipal;
		return Database.Run(principal.DBLocation, db => work(db.Contents[principal.LibraryName], db));
	}

	static T Use<T>(Func<LibraryContent, T> work)
	{
		return Use((content, db) => work(content));
	}

	static string NameIn(LocalizedNameDictionary names, string name, string lang)
	{
		return (string)names?[lang] ?? name;
	}

	public LibraryInfo GetLibraryInfo()
	{
		return Use(content => content.Info);
	}

	public void UpdateLibraryInfo(LibraryInfo info)
	{
		Use(content =>
		{
			info.LibraryName = content.Info.LibraryName;
			info.LibraryId = content.Info.LibraryId;
			info.RevisionId = content.Info.RevisionId;
			return content.Info = info;
		});
	}

	public void UpdateLibraryEffecPartitionId(string effectivePartitionId)
	{
		Use(content => content.Info.EffectivePartitionId = effectivePartitionId);
	}

	public void AddCategoryDomain(string name, bool hidden)
	{
		Use(content =>
		{
			content.Domains.Add(new Domain { Id = content.Domains.Count + 1, Name = name, IsVisible = !hidden });
			return true;
		});
	}

	public Domain[] GetCategoryDomains()
	{
		return Use(content => content.Domains.ToArray());
	}

	public void AddCategories(string domainName, CategoryList categories)
	{
		Use(content =>
		{
			categories.ForEach(category => category.DomainName = domainName);
			content.Categories.AddRange(categories);
			return true;
		});
	}

	public CategoryList GetCategories(string domainName, string lang)
	{
		return Use(content =>
		{
			var list = new CategoryList();
			list.AddRange(content.Categories.Where(category => category.DomainName == domainName).Select(category =>
				new Category
				{
					Attributes = category.Attributes,
					ParametersArray = category.ParametersArray,
					DisplayNames = category.DisplayNames,
					DisplayName = NameIn(category.DisplayNames, category.DisplayName, lang),
					DisplayNameId = category.DisplayNameId,
					DomainName = category.DomainName,
					Icon = category.Icon,
					Id = category.Id,
					InternalName = category.InternalName,
					IsDomainCategory = category.IsDomainCategory,
					LastModified = category.LastModified,
					Revision = category.Revision,
					Subcategories = category.Subcategories,
				}));
			return list;
		});
	}

	public void AddFamilyFromLibrary(string lang, Guid familyId, Guid srcLibraryId, Guid srcFamilyId,
		Guid srcRevisionId, bool srcActive, FamilyAspect[] aspects)
	{
		Use(content =>
		{
			content.Families.Add(new Family
			{
				Moniker = familyId,
				RevisionId = Guid.NewGuid(),
				SourceLibraryId = srcLibraryId,
				SourceFamilyId = srcFamilyId,
				SourceRevisionId = srcRevisionId,
				SourceActive = srcActive,
				LastModified = DateTime.Now,
				Aspects = new ArrayList(aspects ?? new FamilyAspect[0]),
			});
			return true;
		});
	}

	public Family GetFamilyByMoniker(Guid familyId)
	{
		return Use(content => content.Families.Find(family => family.Moniker == familyId));
	}

	public ArrayList GetAllFamilyAspects(Guid familyId)
	{
		return GetFamilyByMoniker(familyId)?.Aspects;
	}

	public FamilyAspect GetFamilyAspect(Guid familyId, string aspectName, string index)
	{
		return GetAllFamilyAspects(familyId)?.Cast<FamilyAspect>()
			.FirstOrDefault(aspect => aspect.AspectName == aspectName && aspect.Index == index);
	}

	public void UpdateDerivedFamilyLink_BumpRevision(Guid familyId, long srcLibraryId, Guid srcRevisionId, bool active)
	{
		Use((content, db) =>
		{
			var family = GetFamilyByMoniker(familyId);
			family.SourceLibraryId = db.Libraries.First(lib => lib.Id == srcLibraryId).LibraryGuid;
			family.SourceRevisionId = srcRevisionId;
			family.SourceActive = active;
			family.LastModified = DateTime.Now;
			return family.RevisionId = Guid.NewGuid();
		});
	}

	public TOC.TableOfContents GetTableOfContents2(string lang)
	{
		return Use(content => new TOC.TableOfContents
		{
			Lang = lang,
			Libraries = new ArrayList
			{
				new TOC.Library
				{
					LibraryId = content.Info.LibraryId,
					DisplayName = content.Info.DisplayName,
					RevisionId = content.Info.RevisionId,
				},
			},
			Categories = ToTOC(content.Categories, content, lang, null),
			Families = new ArrayList(content.Families.Select(family => new TOC.Family
			{
				FamilyId = family.Moniker,
				LibraryId = content.Info.LibraryId,
				RevisionId = family.RevisionId,
				LastModified = family.LastModified,
				SourceLibId = family.SourceLibraryId,
				SourceRevId = family.SourceRevisionId,
				SourceFamilyId = family.SourceFamilyId,
				SourceActive = family.SourceActive,
			}).ToArray()),
		});
	}

	static ArrayList ToTOC(CategoryList categories, LibraryContent content, string lang, bool? hidden)
	{
		return categories == null ? null : new ArrayList(categories.Select(category =>
		{
			var isHidden = hidden ?? (content.Domains.Exists(d => d.Name == category.DomainName && !d.IsVisible)
				? true
				: null);
			return new TOC.Category
			{
				CategoryId = category.InternalName,
				DisplayName = NameIn(category.DisplayNames, category.DisplayName, lang),
				LibraryId = content.Info.LibraryId,
				LastModified = category.LastModified,
				Parameters = ToTOC(category.ParametersArray, lang),
				SubCategories = ToTOC(category.Subcategories, content, lang, isHidden),
				Hidden = isHidden,
			};
		}).ToArray());
	}

	static ArrayList ToTOC(CategoryParameter[] parameters, string lang)
	{
		return parameters == null ? null : new ArrayList(parameters.Select(parameter => new TOC.CategoryParameter
		{
			CatParamId = parameter.InternalName,
			DisplayName = NameIn(parameter.DisplayNames, parameter.DisplayName, lang),
			DefOnly = parameter.IsDefinitionOnly,
			Optional = parameter.IsOptional,
			Localized = parameter.IsLocalizable,
			Indexed = !parameter.NoIndex,
			UnitType = parameter.Type,
			SubParameters = ToTOC(parameter.SubParametersArray, lang),
		}).ToArray());
	}

	public int NeedsUpdate()
	{
		return Use(content => string.IsNullOrEmpty(content.Info.PartitionId) ? 3 : 0);
	}
}
