// Stands in for the content server's content objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;

namespace Connectivity.Content.Objects;

public class LibraryInfo
{
	public Image Icon;
	public bool IsReadOnly;
	public string LibraryName, DefaultLanguage, DisplayVersion, DisplayName, PartitionId, EffectivePartitionId;
	public Guid LibraryId, RevisionId;
	public StringDictionary Attributes;
}

public class Domain
{
	public int Id, Version;
	public bool IsVisible;
	public string Name;
}

public class Category
{
	public StringDictionary Attributes;
	public CategoryParameter[] ParametersArray;
	public LocalizedNameDictionary DisplayNames;
	public string DisplayName, DomainName, InternalName;
	public Guid DisplayNameId;
	public Icon Icon;
	public short Id;
	public bool IsDomainCategory;
	public DateTime LastModified;
	public int Revision;
	public CategoryList Subcategories;

	public class CategoryAttribute
	{
		public string Name, Value;

		public CategoryAttribute(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}
}

public class CategoryList : List<Category>
{
}

public class CategoryParameter
{
	public StringDictionary Attributes;
	public string BaseParamName, DisplayName, InternalName, Type;
	public CategoryParameter[] SubParametersArray;
	public LocalizedNameDictionary DisplayNames;
	public Guid DisplayNameId;
	public bool IsDefinitionOnly, IsLocalizable, IsModifier, IsOptional, NoIndex;
}

public class LocalizedNameDictionary : OrderedDictionary
{
}

public class LocalizedName
{
	public string LanguageId, Name;
}

public class FamilyAspect
{
	public Guid FamilyId;
	public string AspectName, Index, Format;
	public byte[] Data;

	public FamilyAspect(Guid familyId, string aspectName, string index, string format, byte[] data)
	{
		FamilyId = familyId;
		AspectName = aspectName;
		Index = index;
		Format = format;
		Data = data;
	}
}

public class Family
{
	public Guid Moniker, RevisionId, SourceLibraryId, SourceFamilyId, SourceRevisionId;
	public bool SourceActive;
	public DateTime LastModified;
	public ArrayList Aspects;
}
