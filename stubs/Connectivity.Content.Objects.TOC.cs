// Stands in for the content server's table of contents.
using System;
using System.Collections;

namespace Connectivity.Content.Objects.TOC;

public class TableOfContents
{
	public ArrayList Categories, Families, Libraries;
	public string Lang;
}

public class Category
{
	public string CategoryId, DisplayName, RefName;
	public ArrayList Families, Parameters, SubCategories;
	public bool? Hidden;
	public Guid LibraryId, RevisionId;
	public bool SpecialAuthoring;
	public DateTime LastModified;
}

public class Family
{
	public string Description, DisplayName, Manufacturer, StandardsOrg;
	public int? HealthStatus;
	public Guid FamilyId, LibraryId, RevisionId, SourceLibId, SourceRevId, SourceFamilyId;
	public DateTime LastModified;
	public bool SourceActive;
}

public class CategoryParameter
{
	public bool AppliesToMember, DefOnly, Indexed, Optional, Repeatable, Localized;
	public string CatParamId, DisplayName, RefName, UnitType, DataType;
	public ArrayList SubParameters;
	public Guid BaseParamId;
}

public class FamilyRef
{
	public Guid FamilyId;
}

public class Library
{
	public string DisplayName;
	public Guid LibraryId, RevisionId;
}
