/*
 * Translates objects between the server's content model and the ProxyContent transfer types in
 * both directions. ServerToClient overloads build proxy objects and ClientToServer overloads
 * rebuild server objects. Array and list overloads call the single-object overloads element by
 * element, so a null container gives null while nested collections such as subcategories and
 * sub-parameters are converted recursively. Values the proxy cannot hold directly are re-encoded:
 * images and icons become Base64 strings, Guids become strings, DateTimes become invariant UTC
 * strings, and optional values carry companion Specified flags. Every method is static and the
 * class keeps no state.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Connectivity.Content.Objects;
using Connectivity.Core.Objects;
using TOC = Connectivity.Content.Objects.TOC;

namespace DCServerProxies;

public class Conversion
{
	// server To client transfer methods
	public static ProxyContent.KnowledgeLibrary.KnowledgeLibrary ServerToClient(KnowledgeLibrary lib)
	{
		// A null library maps to null. The partition id is filled from the fixed constant in
		// GetUtil rather than from the library, so every converted library reports the same
		// partition.
		return lib == null
			? null
			: new ProxyContent.KnowledgeLibrary.KnowledgeLibrary
			{
				Id = lib.Id,
				Name = lib.DatabaseName,
				LibraryGuid = lib.LibraryGuid,
				CreateDate = lib.CreateDate,
				CreateUserId = lib.CreateUser,
				PartitionId = GetUtil.CURRENT_PARTITION,
			};
	}

	public static ProxyContent.KnowledgeLibrary.KnowledgeLibrary[] ServerToClient_KnowledgeLibrary(ArrayList libs)
	{
		if (libs == null)
			return null;

		// The first pass counts only libraries with a non-empty DatabaseName so the result array
		// is sized exactly; for example, 5 entries of which 2 have empty names give an array of 3.
		int nLibs = 0;
		foreach (KnowledgeLibrary lib in libs)
		{
			if (lib.DatabaseName.Length != 0)
				nLibs++;
		}

		var rslt = new ProxyContent.KnowledgeLibrary.KnowledgeLibrary[nLibs];

		int n = libs.Count;
		// The second pass fills the array in order through a separate write index j, skipping the
		// same empty-name entries the first pass left out, so j never passes nLibs; when nothing
		// qualified the loop does not run at all.
		for (int i = 0, j = 0; i < n && nLibs != 0; i++)
		{
			var lib = (KnowledgeLibrary)libs[i];
			if (lib.DatabaseName.Length == 0)
				continue;

			rslt[j] = ServerToClient(lib);
			j++;
		}

		return rslt;
	}

	// content objects
	public static ProxyContent.Content.LibraryInfo ServerToClient(LibraryInfo li)
	{
		// The icon is sent as a Base64 JPEG string, and a missing icon becomes an empty string
		// rather than null.
		return li == null
			? null
			: new ProxyContent.Content.LibraryInfo
			{
				Icon = GetBitmapAsString(li.Icon),
				ReadOnly = li.IsReadOnly,
				LibraryName = li.LibraryName,
				LibraryId = li.LibraryId,
				RevisionId = li.RevisionId,
				DefaultLanguage = li.DefaultLanguage,
				DisplayVersion = li.DisplayVersion,
				DisplayName = li.DisplayName,
				PartitionId = li.PartitionId,
				EffectivePartitionId = li.EffectivePartitionId,
				Attributes = ServerToClient(li.Attributes),
			};
	}

	public static ProxyContent.Content.CategoryAttribute[] ServerToClient(StringDictionary atrs)
	{
		if (atrs == null)
			return null;

		// StringDictionary stores its keys in lowercase, so attribute names come out lowercased.
		// Each entry is wrapped in a server CategoryAttribute and converted, and the array follows
		// the dictionary's enumeration order.
		var proxyAtrs = new ProxyContent.Content.CategoryAttribute[atrs.Keys.Count];
		int n = 0;
		foreach (DictionaryEntry entry in atrs)
		{
			var atr = new Category.CategoryAttribute((string)entry.Key, (string)entry.Value);
			proxyAtrs[n++] = ServerToClient(atr);
		}

		return proxyAtrs;
	}

	public static ProxyContent.Content.CategoryAttribute ServerToClient(Category.CategoryAttribute atr)
	{
		return atr == null
			? null
			: new ProxyContent.Content.CategoryAttribute { Name = atr.Name, Value = atr.Value };
	}

	public static StringDictionary ClientToServer(ProxyContent.Content.CategoryAttribute[] atrs)
	{
		// Always returns a dictionary, empty for null input, unlike the server-to-client
		// direction, which returns null. StringDictionary.Add throws on a null name and on a name
		// already present, compared case-insensitively.
		var names = new StringDictionary();
		if (atrs != null)
		{
			for (int i = 0; i < atrs.Length; i++)
				names.Add(atrs[i].Name, atrs[i].Value);
		}

		return names;
	}

	public static LibraryInfo ClientToServer(ProxyContent.Content.LibraryInfo li)
	{
		// Inverse of the LibraryInfo ServerToClient overload: the Base64 icon is decoded back into
		// a Bitmap, and null or empty icon text gives a null icon.
		return li == null
			? null
			: new LibraryInfo
			{
				Icon = GetBitmapFromString(li.Icon),
				IsReadOnly = li.ReadOnly,
				LibraryName = li.LibraryName,
				LibraryId = li.LibraryId,
				RevisionId = li.RevisionId,
				DefaultLanguage = li.DefaultLanguage,
				DisplayVersion = li.DisplayVersion,
				DisplayName = li.DisplayName,
				PartitionId = li.PartitionId,
				EffectivePartitionId = li.EffectivePartitionId,
				Attributes = ClientToServer(li.Attributes),
			};
	}

	public static ProxyContent.Content.Domain[] ServerToClient(Domain[] objs)
	{
		if (objs == null)
			return null;

		int n = objs.Length;
		var r = new ProxyContent.Content.Domain[n];
		for (int i = 0; i < n; i++)
		{
			// Null elements stay null because the element overload maps null to null.
			r[i] = ServerToClient(objs[i]);
		}

		return r;
	}

	public static ProxyContent.Content.Domain ServerToClient(Domain obj)
	{
		return obj == null
			? null
			: new ProxyContent.Content.Domain
			{
				Id = obj.Id,
				IsVisible = obj.IsVisible,
				Name = obj.Name,
				Version = obj.Version,
			};
	}

	public static CategoryList ClientToServer(ProxyContent.Content.Category[] objs)
	{
		// Returns an empty CategoryList for null input; null elements convert to null and are
		// still added to the list.
		var list = new CategoryList();
		if (objs != null)
		{
			for (int i = 0; i < objs.Length; i++)
			{
				list.Add(ClientToServer(objs[i]));
			}
		}

		return list;
	}

	public static Category ClientToServer(ProxyContent.Content.Category obj)
	{
		if (obj == null)
			return null;

		var category = new Category();

		// Attributes, parameters and display names go through their own ClientToServer overloads,
		// and subcategories recurse into the array overload, so a whole category tree is rebuilt.
		category.Attributes = ClientToServer(obj.Attributes);
		category.ParametersArray = ClientToServer(obj.CategoryParameter);
		category.DisplayNames = ClientToServer(obj.DisplayName);
		category.DisplayName = obj.DisplayName1;
		// Missing or empty text becomes Guid.Empty; any other text must be a valid Guid or the
		// Guid constructor throws.
		category.DisplayNameId = string.IsNullOrEmpty(obj.DisplayNameId) ? Guid.Empty : new Guid(obj.DisplayNameId);
		category.DomainName = obj.DomainName;
		category.Icon = GetIconFromString(obj.Icon);
		// The proxy id is cast to short, so it must fit that range.
		category.Id = (short)obj.Id;
		category.InternalName = obj.InternalName;
		category.IsDomainCategory = obj.IsDomain;
		// When LastModDateSpecified is false, DateTime.MinValue stands for "no date";
		// ServerToClient turns that value back into an unspecified date.
		if (obj.LastModDateSpecified)
			category.LastModified = obj.LastModDate;
		else
			category.LastModified = DateTime.MinValue;

		category.Revision = obj.Revision;
		category.Subcategories = ClientToServer(obj.Subcategories);

		return category;
	}

	public static CategoryParameter[] ClientToServer(ProxyContent.Content.CategoryParameter[] objs)
	{
		if (objs == null)
			return null;

		int n = objs.Length;
		var r = new CategoryParameter[n];
		for (int i = 0; i < n; i++)
		{
			r[i] = ClientToServer(objs[i]);
		}

		return r;
	}

	public static LocalizedNameDictionary ClientToServer(ProxyContent.Content.Value[] objs)
	{
		// Returns null rather than an empty dictionary for null input, so a category sent without
		// display names keeps null DisplayNames.
		LocalizedNameDictionary d = null;
		if (objs != null)
		{
			d = new LocalizedNameDictionary();
			for (int i = 0; i < objs.Length; i++)
			{
				// Each proxy Value supplies the language as the key and Value1 as the name.
				d.Add(objs[i].lang, objs[i].Value1);
			}
		}

		return d;
	}

	public static LocalizedName ClientToServer(ProxyContent.Content.Value obj)
	{
		return obj == null
			? null
			: new LocalizedName { LanguageId = obj.lang, Name = obj.Value1 };
	}

	public static CategoryParameter ClientToServer(ProxyContent.Content.CategoryParameter obj)
	{
		// Mirrors the Category conversion for a single parameter: sub-parameters recurse through
		// the array overload, and the display-name id follows the same empty-to-Guid.Empty rule.
		return obj == null
			? null
			: new CategoryParameter
			{
				Attributes = ClientToServer(obj.Attributes),
				BaseParamName = obj.BaseParamName,
				SubParametersArray = ClientToServer(obj.CategoryParameter1),
				DisplayNames = ClientToServer(obj.DisplayName),
				DisplayName = obj.DisplayName1,
				DisplayNameId = string.IsNullOrEmpty(obj.DisplayNameId) ? Guid.Empty : new Guid(obj.DisplayNameId),
				InternalName = obj.InternalName,
				IsDefinitionOnly = obj.isDefOnly,
				IsLocalizable = obj.isLocalizable,
				IsModifier = obj.isModifier,
				IsOptional = obj.isOptional,
				NoIndex = obj.NoIndex,
				Type = obj.UnitType,
			};
	}

	public static ProxyContent.Content.Category[] ServerToClient(CategoryList objs)
	{
		if (objs == null)
			return null;

		// The array is sized from Count and filled in enumeration order; each element is cast to
		// Category.
		var r = new ProxyContent.Content.Category[objs.Count];
		int n = 0;
		foreach (Category obj in objs)
		{
			r[n++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.Category ServerToClient(Category obj)
	{
		// LastModDateSpecified is false only for DateTime.MinValue, which matches the reverse
		// mapping. A null icon is sent as null here, even though GetIconAsString would return an
		// empty string for it.
		return obj == null
			? null
			: new ProxyContent.Content.Category
			{
				Attributes = ServerToClient(obj.Attributes),
				CategoryParameter = ServerToClient(obj.ParametersArray),
				DisplayName = ServerToClient(obj.DisplayNames),
				DisplayName1 = obj.DisplayName,
				DisplayNameId = obj.DisplayNameId.ToString(),
				DomainName = obj.DomainName,
				Icon = (obj.Icon != null) ? GetIconAsString(obj.Icon) : null,
				Id = obj.Id,
				InternalName = obj.InternalName,
				IsDomain = obj.IsDomainCategory,
				LastModDate = obj.LastModified,
				LastModDateSpecified = obj.LastModified != DateTime.MinValue,
				Revision = obj.Revision,
				Subcategories = ServerToClient(obj.Subcategories),
			};
	}

	public static ProxyContent.Content.CategoryParameter[] ServerToClient(CategoryParameter[] objs)
	{
		if (objs == null)
			return null;

		int n = objs.Length;
		var r = new ProxyContent.Content.CategoryParameter[n];
		for (int i = 0; i < n; i++)
		{
			r[i] = ServerToClient(objs[i]);
		}

		return r;
	}

	public static ProxyContent.Content.Value[] ServerToClient(LocalizedNameDictionary objs)
	{
		if (objs == null)
			return null;

		// Each entry is read as a DictionaryEntry whose string key becomes the language and whose
		// string value becomes the localized name.
		var r = new ProxyContent.Content.Value[objs.Count];
		int i = 0;
		foreach (DictionaryEntry o in objs)
		{
			r[i] = new ProxyContent.Content.Value();
			r[i].lang = (string)o.Key;
			r[i].Value1 = (string)o.Value;

			i++;
		}

		return r;
	}

	public static ProxyContent.Content.CategoryParameter ServerToClient(CategoryParameter obj)
	{
		return obj == null
			? null
			: new ProxyContent.Content.CategoryParameter
			{
				Attributes = ServerToClient(obj.Attributes),
				BaseParamName = obj.BaseParamName,
				CategoryParameter1 = ServerToClient(obj.SubParametersArray),
				DisplayName = ServerToClient(obj.DisplayNames),
				DisplayName1 = obj.DisplayName,
				DisplayNameId = obj.DisplayNameId.ToString(),
				InternalName = obj.InternalName,
				isDefOnly = obj.IsDefinitionOnly,
				isLocalizable = obj.IsLocalizable,
				isModifier = obj.IsModifier,
				isOptional = obj.IsOptional,
				NoIndex = obj.NoIndex,
				UnitType = obj.Type,
			};
	}

	/// <summary>
	/// aspectBlobs is indexed in step with objs, so when objs is non-empty it must be non-null and
	/// have at least as many entries; blob i is paired with aspect i.
	/// </summary>
	public static FamilyAspect[] ClientToServer(ProxyContent.Content.FamilyAspect[] objs, byte[][] aspectBlobs)
	{
		if (objs == null)
			return null;

		int n = objs.Length;
		var r = new FamilyAspect[n];
		for (int i = 0; i < n; i++)
		{
			r[i] = ClientToServer(objs[i], aspectBlobs[i]);
		}

		return r;
	}

	public static FamilyAspect ClientToServer(ProxyContent.Content.FamilyAspect obj, byte[] blob)
	{
		// The server aspect is constructed with Guid.Empty as its first argument and the blob
		// passed in unchanged.
		return obj == null
			? null
			: new FamilyAspect(Guid.Empty, obj.AspectName, obj.Index, obj.Format, blob);
	}

	public static ProxyContent.Content.FamilyAspect[] ServerToClient_FamilyAspect(ArrayList objs, out byte[][] datas)
	{
		// datas is set to null first so it is assigned on the null path too. Otherwise one data
		// entry is produced per aspect, at the same index as its proxy aspect.
		datas = null;
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.FamilyAspect[objs.Count];
		datas = new byte[objs.Count][];
		int i = 0;
		foreach (FamilyAspect obj in objs)
		{
			r[i] = ServerToClient(obj, out datas[i]);
			i++;
		}

		return r;
	}

	public static ProxyContent.Content.Family ServerToClient(Family obj)
	{
		// Only the family moniker and revision id are transferred.
		return obj == null
			? null
			: new ProxyContent.Content.Family
			{
				FamilyId = obj.Moniker,
				RevisionId = obj.RevisionId,
			};
	}

	public static ProxyContent.Content.FamilyAspect ServerToClient(FamilyAspect obj, out byte[] data)
	{
		// The aspect's data travels separately from the proxy object through the out parameter,
		// and it is null whenever the aspect is null.
		data = null;
		if (obj == null)
			return null;

		var fa = new ProxyContent.Content.FamilyAspect();
		fa.AspectName = obj.AspectName;
		fa.Format = obj.Format;
		fa.Index = obj.Index;
		data = obj.Data;
		return fa;
	}

	public static ProxyContent.Content.TableOfContents ServerToClient(TOC.TableOfContents obj)
	{
		// Categories, families and libraries are converted through the ArrayList helpers, each of
		// which returns null for a null list.
		return obj == null
			? null
			: new ProxyContent.Content.TableOfContents
			{
				Categories = ServerToClient_TOCCategory(obj.Categories),
				Families = ServerToClient_TOCFamily(obj.Families),
				Libraries = ServerToClient_TOCLibrary(obj.Libraries),
				lang = obj.Lang,
			};
	}

	public static ProxyContent.Content.TOCCategory[] ServerToClient_TOCCategory(ArrayList objs)
	{
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.TOCCategory[objs.Count];
		int i = 0;
		foreach (TOC.Category obj in objs)
		{
			r[i++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.TOCCategory ServerToClient(TOC.Category obj)
	{
		if (obj == null)
			return null;

		var tocCat = new ProxyContent.Content.TOCCategory();
		tocCat.DisplayName = obj.DisplayName;
		tocCat.Families = ServerToClient_TOCFamilyRef(obj.Families);
		// Hidden may have no value: HiddenSpecified records whether it has one, and Hidden is set
		// only in that case, otherwise it keeps the proxy default.
		tocCat.HiddenSpecified = (obj.Hidden != null);
		if (obj.Hidden != null)
			tocCat.Hidden = (bool)obj.Hidden;

		tocCat.InternalName = obj.CategoryId;
		tocCat.Library = obj.LibraryId;
		tocCat.Mnemonic = obj.RefName;
		tocCat.Parameters = ServerToClient_TOCCategoryParameter(obj.Parameters);
		tocCat.RevisionId = obj.RevisionId;
		tocCat.SpecialAuthoring = obj.SpecialAuthoring;
		// Subcategories recurse through the list helper. The last-modified time becomes a UTC
		// string, or null when it is DateTime.MinValue.
		tocCat.SubCategories = ServerToClient_TOCCategory(obj.SubCategories);
		tocCat.VersionTime = ToUniversalTimeString(obj.LastModified);

		return tocCat;
	}

	public static ProxyContent.Content.TOCFamily[] ServerToClient_TOCFamily(ArrayList objs)
	{
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.TOCFamily[objs.Count];
		int i = 0;
		foreach (TOC.Family obj in objs)
		{
			r[i++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.TOCFamily ServerToClient(TOC.Family obj)
	{
		if (obj == null)
			return null;

		var tocFam = new ProxyContent.Content.TOCFamily
		{
			Description = obj.Description,
			DisplayName = obj.DisplayName,
			HealthStatusSpecified = (obj.HealthStatus != null),
		};
		// A missing health status is sent as 0 with HealthStatusSpecified false, so receivers must
		// check the flag rather than the value.
		tocFam.HealthStatus = (obj.HealthStatus != null) ? (int)obj.HealthStatus : 0;
		tocFam.InternalName = obj.FamilyId;
		tocFam.LastModifiedTime = ToUniversalTimeString(obj.LastModified);
		tocFam.Library = obj.LibraryId;
		tocFam.Manufacturer = obj.Manufacturer;
		tocFam.RevisionId = obj.RevisionId;
		tocFam.StandardsOrg = obj.StandardsOrg;
		tocFam.FromSource = obj.SourceLibId;
		// All four source fields share one Specified flag, set only when the source library id is
		// not Guid.Empty. A family with no source library therefore sends none of them, even if
		// the other source values are set.
		tocFam.FromSourceSpecified = obj.SourceLibId != Guid.Empty;
		tocFam.SourceRevisionId = obj.SourceRevId;
		tocFam.SourceRevisionIdSpecified = tocFam.FromSourceSpecified;
		tocFam.SourceMoniker = obj.SourceFamilyId;
		tocFam.SourceMonikerSpecified = tocFam.FromSourceSpecified;
		tocFam.SourceActive = obj.SourceActive;
		tocFam.SourceActiveSpecified = tocFam.FromSourceSpecified;

		return tocFam;
	}

	public static ProxyContent.Content.TOCCategoryParameter[] ServerToClient_TOCCategoryParameter(ArrayList objs)
	{
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.TOCCategoryParameter[objs.Count];
		int i = 0;
		foreach (TOC.CategoryParameter obj in objs)
		{
			r[i++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.TOCCategoryParameter ServerToClient(TOC.CategoryParameter obj)
	{
		// Several Specified flags copy the boolean value itself, so a false value goes out as
		// unspecified. UsesDefinition is specified only for a non-empty base parameter id.
		return obj == null
			? null
			: new ProxyContent.Content.TOCCategoryParameter
			{
				AppliesToMember = obj.AppliesToMember,
				DefinitionOnly = obj.DefOnly,
				DefinitionOnlySpecified = obj.DefOnly,
				DisplayName = obj.DisplayName,
				IndexedSearch = obj.Indexed,
				InternalName = obj.CatParamId,
				Mnemonic = obj.RefName,
				Optional = obj.Optional,
				OptionalSpecified = obj.Optional,
				Repeatable = obj.Repeatable,
				RepeatableSpecified = obj.Repeatable,
				SubParameters = ServerToClient_TOCCategoryParameter(obj.SubParameters),
				UnitType = obj.UnitType,
				UsesDefinition = obj.BaseParamId,
				UsesDefinitionSpecified = obj.BaseParamId != Guid.Empty,
				ValueLocalized = obj.Localized,
				ValueLocalizedSpecified = obj.Localized,
				ValueType = obj.DataType,
			};
	}

	public static ProxyContent.Content.TOCFamilyRef[] ServerToClient_TOCFamilyRef(ArrayList objs)
	{
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.TOCFamilyRef[objs.Count];
		int i = 0;
		foreach (TOC.FamilyRef obj in objs)
		{
			r[i++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.TOCFamilyRef ServerToClient(TOC.FamilyRef obj)
	{
		return obj == null
			? null
			: new ProxyContent.Content.TOCFamilyRef
			{
				InternalName = obj.FamilyId,
			};
	}

	public static ProxyContent.Content.TOCLibrary[] ServerToClient_TOCLibrary(ArrayList objs)
	{
		if (objs == null)
			return null;

		var r = new ProxyContent.Content.TOCLibrary[objs.Count];
		int i = 0;
		foreach (TOC.Library obj in objs)
		{
			r[i++] = ServerToClient(obj);
		}

		return r;
	}

	public static ProxyContent.Content.TOCLibrary ServerToClient(TOC.Library obj)
	{
		return obj == null
			? null
			: new ProxyContent.Content.TOCLibrary
			{
				DisplayName = obj.DisplayName,
				InternalName = obj.LibraryId,
				RevisionId = obj.RevisionId,
			};
	}

	// properties
	public static string GetBitmapAsString(Image icon)
	{
		// A null image becomes an empty string, which GetBitmapFromString maps back to null. The
		// image is re-encoded as JPEG, so the round trip is lossy and drops transparency.
		if (icon == null)
			return string.Empty;

		using (var ms = new MemoryStream())
		{
			icon.Save(ms, ImageFormat.Jpeg);
			return Convert.ToBase64String(ms.ToArray());
		}
	}

	public static Bitmap GetBitmapFromString(string iconData)
	{
		if (iconData == null || iconData.Length == 0)
			return null;

		// Invalid Base64 makes Convert.FromBase64String throw a FormatException. The stream-backed
		// Bitmap is copied into a new Bitmap before the stream is disposed, because GDI+ needs a
		// stream-based Bitmap's stream for the image's lifetime, and the copy does not.
		using (var ms = new MemoryStream(Convert.FromBase64String(iconData)))
		using (var image = new Bitmap(ms))
		{
			return new Bitmap(image);
		}
	}

	public static string GetIconAsString(Icon icon)
	{
		if (icon == null)
			return string.Empty;

		using (var ms = new MemoryStream())
		{
			// Icon.Save writes the icon in its own icon format, unlike the bitmap path, which
			// converts to JPEG.
			icon.Save(ms);
			return Convert.ToBase64String(ms.ToArray());
		}
	}

	public static Icon GetIconFromString(string iconData)
	{
		if (iconData == null || iconData.Length == 0)
			return null;

		// Null or empty text gives no icon; any other text must be valid Base64 or the decode
		// throws.
		using (var ms = new MemoryStream(Convert.FromBase64String(iconData)))
		{
			return new Icon(ms);
		}
	}

	public static string ToUniversalTimeString(DateTime svrLocalTime)
	{
		// DateTime.MinValue means "no date" and becomes null. Otherwise the value is converted to
		// UTC, with an Unspecified kind treated as local, and formatted with the invariant "u"
		// pattern (yyyy-MM-dd HH:mm:ssZ), which drops fractions of a second.
		if (svrLocalTime != DateTime.MinValue)
			return svrLocalTime.ToUniversalTime()
				.ToString("u", DateTimeFormatInfo.InvariantInfo);
		return null;
	}

	public static DateTime FromUniversalTimeString(string utcStr)
	{
		// Inverse of ToUniversalTimeString: null gives DateTime.MinValue, and any other text must
		// match the "u" pattern exactly or ParseExact throws. The parsed value has an unspecified
		// kind, which ToLocalTime treats as UTC before converting it to local time.
		if (utcStr != null)
			return DateTime.ParseExact(utcStr, "u", DateTimeFormatInfo.InvariantInfo).ToLocalTime();
		return DateTime.MinValue;
	}

}
