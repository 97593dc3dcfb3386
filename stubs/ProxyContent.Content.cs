// Stands in for the client's content transfer objects.
using System;

namespace ProxyContent.Content;

public class LibraryInfo
{
	public string Icon, LibraryName, DefaultLanguage, DisplayVersion, DisplayName, PartitionId, EffectivePartitionId;
	public bool ReadOnly;
	public Guid LibraryId, RevisionId;
	public CategoryAttribute[] Attributes;
}

public class CategoryAttribute
{
	public string Name, Value;
}

public class Domain
{
	public int Id, Version;
	public bool IsVisible;
	public string Name;
}

public class Category
{
	public CategoryAttribute[] Attributes;
	public CategoryParameter[] CategoryParameter;
	public Value[] DisplayName;
	public string DisplayName1, DisplayNameId, DomainName, Icon, InternalName;
	public int Id, Revision;
	public bool IsDomain, LastModDateSpecified;
	public DateTime LastModDate;
	public Category[] Subcategories;
}

public class CategoryParameter
{
	public CategoryAttribute[] Attributes;
	public CategoryParameter[] CategoryParameter1;
	public Value[] DisplayName;
	public string BaseParamName, DisplayName1, DisplayNameId, InternalName, UnitType;
	public bool isDefOnly, isLocalizable, isModifier, isOptional, NoIndex;
}

public class Value
{
	public string lang, Value1;
}

public class FamilyAspect
{
	public string AspectName, Index, Format;
}

public class Family
{
	public Guid FamilyId, RevisionId;
}

public class TableOfContents
{
	public TOCCategory[] Categories;
	public TOCFamily[] Families;
	public TOCLibrary[] Libraries;
	public string lang;
}

public class TOCCategory
{
	public string DisplayName, InternalName, Mnemonic, VersionTime;
	public TOCFamilyRef[] Families;
	public bool Hidden, HiddenSpecified, SpecialAuthoring;
	public Guid Library, RevisionId;
	public TOCCategoryParameter[] Parameters;
	public TOCCategory[] SubCategories;
}

public class TOCFamily
{
	public string Description, DisplayName, LastModifiedTime, Manufacturer, StandardsOrg;
	public int HealthStatus;
	public bool HealthStatusSpecified, FromSourceSpecified, SourceRevisionIdSpecified, SourceMonikerSpecified;
	public bool SourceActive, SourceActiveSpecified;
	public Guid InternalName, Library, RevisionId, FromSource, SourceRevisionId, SourceMoniker;
}

public class TOCCategoryParameter
{
	public bool AppliesToMember, DefinitionOnly, DefinitionOnlySpecified, IndexedSearch, Optional, OptionalSpecified;
	public bool Repeatable, RepeatableSpecified, UsesDefinitionSpecified, ValueLocalized, ValueLocalizedSpecified;
	public string DisplayName, InternalName, Mnemonic, UnitType, ValueType;
	public TOCCategoryParameter[] SubParameters;
	public Guid UsesDefinition;
}

public class TOCFamilyRef
{
	public Guid InternalName;
}

public class TOCLibrary
{
	public string DisplayName;
	public Guid InternalName, RevisionId;
}
