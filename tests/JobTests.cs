/*
 * Tests SetUtil through its read and write interfaces against a fresh in-memory DB location for
 * each test. xUnit builds a new JobTests for every fact, so each constructor signs in to a new
 * Guid location and no test sees another's libraries. The helpers create libraries, localized
 * categories with parameters and subcategories, and two-aspect families. The facts then check what
 * comes back through the library list, the library info, the categories, the family aspects, the
 * derived links and the table of contents, including expected nulls and hidden flags.
 */
using System;
using System.Drawing;
using System.Linq;
using ProxyContent.Content;
using ProxyContent.TransferInterface;
using Xunit;

namespace DCServerProxies.Tests;

public class JobTests
{
	/// <summary>
	/// Get and Set both return this one object, so every call shares the sign-in made in the
	/// constructor.
	/// </summary>
	readonly SetUtil m_util = new SetUtil();
	readonly string m_dbLocation = Guid.NewGuid().ToString();

	IGetContent Get => m_util;

	ISetContent Set => m_util;

	public JobTests()
	{
		Get.SignIn("user", "password", m_dbLocation, "localhost");
	}

	/// <summary>
	/// Returns the Guid given to the new library so tests can compare it with what the list, the
	/// info and the TOC report.
	/// </summary>
	Guid CreateLibrary(string name)
	{
		var guid = Guid.NewGuid();
		Set.CreateLibrary(name, guid);
		Get.GetAllLibraries();
		return guid;
	}

	[Fact]
	public void SignInKeepsTheDBLocation()
	{
		// The library exists only in m_dbLocation. A second SetUtil signed in to a new location
		// must see none, while an anonymous sign-in to the same location must see it.
		CreateLibrary("lib");
		var other = new SetUtil();
		other.SignIn("user", "password", Guid.NewGuid().ToString(), "localhost");
		Assert.Empty(other.GetAllLibraries());

		IGetContent anonymous = new SetUtil();
		anonymous.AnoymousSignIn(m_dbLocation);
		Assert.Equal("lib", Assert.Single(anonymous.GetAllLibraries()).Name);
		Assert.Throws<NotSupportedException>(() => anonymous.WASignIn("vault", "localhost"));
	}

	[Fact]
	public void PartitionAndRights()
	{
		// Every library is expected to carry this same partition, which is why both lists in
		// ListLibraries match.
		Assert.Equal("AI2027", Get.GetCurPartition());
		Assert.True(Set.IsCCAdmin());
	}

	[Fact]
	public void ListLibraries()
	{
		var guid1 = CreateLibrary("one");
		var guid2 = CreateLibrary("two");
		// Both calls must give the same list, in creation order, with distinct Ids, and with
		// CreateDate no more than one minute before now.
		foreach (var libs in new[] { Get.GetAllLibraries(), Get.GetLibrariesByCurPartition() })
		{
			Assert.Equal(new[] { "one", "two" }, libs.Select(lib => lib.Name));
			Assert.Equal(new[] { guid1, guid2 }, libs.Select(lib => lib.LibraryGuid));
			Assert.NotEqual(libs[0].Id, libs[1].Id);
			Assert.All(libs, lib => Assert.Equal("AI2027", lib.PartitionId));
			Assert.All(libs, lib => Assert.InRange(lib.CreateDate, DateTime.Now.AddMinutes(-1), DateTime.Now));
		}
	}

	[Fact]
	public void CreateALibrary()
	{
		var guid = CreateLibrary("lib");
		Assert.Equal(guid, Assert.Single(Get.GetAllLibraries()).LibraryGuid);
		var info = Get.GetLibraryInfo("lib");
		Assert.Equal("lib", info.LibraryName);
		Assert.Equal(guid, info.LibraryId);
		Assert.Equal("AI2027", info.PartitionId);
	}

	[Fact]
	public void DeleteALibrary()
	{
		CreateLibrary("one");
		CreateLibrary("two");
		Set.DeleteLibrary("one");
		Assert.Equal("two", Assert.Single(Get.GetAllLibraries()).Name);
	}

	[Fact]
	public void LibraryInfo()
	{
		CreateLibrary("lib");
		// Every field set here is expected back unchanged, including the icon, which travels as a
		// bitmap string (6 by 4) and is decoded again below.
		Set.UpdateLibraryInfo("lib", new LibraryInfo
		{
			DisplayName = "Library",
			DisplayVersion = "2.1",
			DefaultLanguage = "de",
			ReadOnly = true,
			PartitionId = "P1",
			EffectivePartitionId = "P2",
			Icon = Conversion.GetBitmapAsString(new Bitmap(6, 4)),
			Attributes = new[] { new CategoryAttribute { Name = "owner", Value = "me" } },
		});

		var info = Get.GetLibraryInfo("lib");
		Assert.Equal(("Library", "2.1", "de", true), (info.DisplayName, info.DisplayVersion, info.DefaultLanguage, info.ReadOnly));
		Assert.Equal(("P1", "P2"), (info.PartitionId, info.EffectivePartitionId));
		Assert.Equal(new Size(6, 4), Conversion.GetBitmapFromString(info.Icon).Size);
		var attribute = Assert.Single(info.Attributes);
		Assert.Equal(("owner", "me"), (attribute.Name, attribute.Value));
	}

	[Fact]
	public void CategoryDomains()
	{
		CreateLibrary("lib");
		Set.AddCategoryDomain("lib", new Domain { Name = "shown", IsVisible = true });
		Set.AddCategoryDomain("lib", new Domain { Name = "hidden", IsVisible = false });
		var domains = Get.GetCategoryDomains("lib");
		// Domains keep their insertion order and their visibility.
		Assert.Equal(new[] { ("shown", true), ("hidden", false) }, domains.Select(d => (d.Name, d.IsVisible)));
	}

	/// <summary>
	/// Builds a category with English and German names and one attribute. It has a width parameter
	/// with only a German name and a "minimum" subparameter, and an icon string. DisplayName1 holds
	/// the bare name, while the localized values differ, so tests can tell which one was chosen.
	/// </summary>
	static Category NewCategory(string name)
	{
		return new Category
		{
			InternalName = name,
			DisplayName1 = name,
			DisplayName = new[] { new Value { lang = "en", Value1 = name + " en" }, new Value { lang = "de", Value1 = name + " de" } },
			Attributes = new[] { new CategoryAttribute { Name = "kind", Value = name } },
			CategoryParameter = new[]
			{
				new CategoryParameter
				{
					InternalName = "width",
					UnitType = "length",
					isOptional = true,
					DisplayName = new[] { new Value { lang = "de", Value1 = "Breite" } },
					CategoryParameter1 = new[] { new CategoryParameter { InternalName = "minimum" } },
				},
			},
			Icon = Conversion.GetIconAsString(SystemIcons.Application),
		};
	}

	[Fact]
	public void Categories()
	{
		CreateLibrary("lib");
		var door = NewCategory("door");
		// The hinge category is nested in door, so it must come back through Subcategories and not
		// as a top-level category.
		door.Subcategories = new[] { NewCategory("hinge") };
		Set.AddCategories("lib", new[] { door }, "building");
		// Pipe goes into another domain so the domain filter of GetCategories is exercised.
		Set.AddCategories("lib", new[] { NewCategory("pipe") }, "plumbing");

		// Only the "building" domain is asked for, so pipe must be excluded. DisplayName1 must be
		// the German value "door de", while the DisplayName array still holds both languages.
		var category = Assert.Single(Get.GetCategories("lib", "building", "de"));
		Assert.Equal(("door", "door de", "building"), (category.InternalName, category.DisplayName1, category.DomainName));
		Assert.Equal(new[] { ("en", "door en"), ("de", "door de") }, category.DisplayName.Select(v => (v.lang, v.Value1)));
		Assert.Equal("door", Assert.Single(category.Attributes).Value);
		var parameter = Assert.Single(category.CategoryParameter);
		Assert.Equal(("width", "length", true), (parameter.InternalName, parameter.UnitType, parameter.isOptional));
		Assert.Equal("minimum", Assert.Single(parameter.CategoryParameter1).InternalName);
		Assert.Equal(SystemIcons.Application.Size, Conversion.GetIconFromString(category.Icon).Size);
		Assert.Equal("hinge", Assert.Single(category.Subcategories).InternalName);
	}

	/// <summary>
	/// Adds a family with two "geometry" aspects indexed "0" and "1" with blobs {1,2} and {3}. The
	/// source library is the one passed in, the source family and revision are random, and the link
	/// is active.
	/// </summary>
	Guid AddFamily(string lib, Guid srcLibraryId)
	{
		var familyId = Guid.NewGuid();
		var aspects = new[]
		{
			new FamilyAspect { AspectName = "geometry", Index = "0", Format = "bin" },
			new FamilyAspect { AspectName = "geometry", Index = "1", Format = "bin" },
		};
		Set.AddFamily(lib, "en", familyId, srcLibraryId, Guid.NewGuid(), Guid.NewGuid(), true, aspects,
			new[] { new byte[] { 1, 2 }, new byte[] { 3 } });
		return familyId;
	}

	[Fact]
	public void Families()
	{
		CreateLibrary("lib");
		var familyId = AddFamily("lib", Guid.Empty);

		var family = Get.GetFamilyByGuid("lib", familyId);
		Assert.Equal(familyId, family.FamilyId);
		Assert.NotEqual(Guid.Empty, family.RevisionId);
		var aspects = Get.GetAllFamilyAspects("lib", familyId, out var data);
		Assert.Equal(new[] { "0", "1" }, aspects.Select(a => a.Index));
		// The blobs come back in aspect order, so index "1" pairs with {3}.
		Assert.Equal(new[] { new byte[] { 1, 2 }, new byte[] { 3 } }, data);
		Assert.Equal("1", Get.GetFamilyAspect("lib", familyId, "geometry", "1", out var blob).Index);
		Assert.Equal(new byte[] { 3 }, blob);
		// An index that was never added gives a null aspect.
		Assert.Null(Get.GetFamilyAspect("lib", familyId, "geometry", "2", out blob));
	}

	[Fact]
	public void DerivedFamilyLink()
	{
		CreateLibrary("lib");
		var sourceGuid = CreateLibrary("source");
		// The relink takes the numeric Id, while the TOC reports the source by Guid, so the test
		// looks up the Id to check the mapping from one to the other.
		var sourceId = Get.GetAllLibraries().Single(lib => lib.Name == "source").Id;
		var familyId = AddFamily("lib", Guid.Empty);
		var revision = Get.GetFamilyByGuid("lib", familyId).RevisionId;
		var sourceRevision = Guid.NewGuid();

		Set.UpdateDerivedFamilyLink("lib", familyId, sourceId, sourceRevision, false);

		// Relinking must give the family a new revision.
		Assert.NotEqual(revision, Get.GetFamilyByGuid("lib", familyId).RevisionId);
		var family = Assert.Single(Get.GetTOC("lib", "en").Families);
		Assert.Equal((sourceGuid, sourceRevision, false), (family.FromSource, family.SourceRevisionId, family.SourceActive));
	}

	[Fact]
	public void TableOfContents()
	{
		var guid = CreateLibrary("lib");
		// Door goes into this invisible domain. Pipe goes into "plumbing", which is never added as
		// a domain.
		Set.AddCategoryDomain("lib", new Domain { Name = "hidden", IsVisible = false });
		var door = NewCategory("door");
		door.Subcategories = new[] { NewCategory("hinge") };
		Set.AddCategories("lib", new[] { door }, "hidden");
		Set.AddCategories("lib", new[] { NewCategory("pipe") }, "plumbing");
		var sourceId = Guid.NewGuid();
		var familyId = AddFamily("lib", sourceId);

		var toc = Get.GetTOC("lib", "de");
		Assert.Equal("de", toc.lang);
		var library = Assert.Single(toc.Libraries);
		Assert.Equal(("lib", guid, Get.GetLibraryInfo("lib").RevisionId), (library.DisplayName, library.InternalName, library.RevisionId));
		// Door must be marked hidden, with HiddenSpecified also true. Pipe must have both flags
		// false.
		Assert.Equal(new[] { ("door", "door de", true, true), ("pipe", "pipe de", false, false) },
			toc.Categories.Select(c => (c.InternalName, c.DisplayName, c.HiddenSpecified, c.Hidden)));
		var parameter = Assert.Single(toc.Categories[0].Parameters);
		// The parameter's name is taken from its German value "Breite", and its "minimum"
		// subparameter is carried along.
		Assert.Equal(("width", "Breite", "minimum"), (parameter.InternalName, parameter.DisplayName, Assert.Single(parameter.SubParameters).InternalName));
		var subcategory = Assert.Single(toc.Categories[0].SubCategories);
		// Hinge is expected to be hidden like its parent door, and named in German.
		Assert.Equal(("hinge de", true), (subcategory.DisplayName, subcategory.Hidden));

		var family = Assert.Single(toc.Families);
		// A TOC family names its library by the library Guid, and its revision must equal the one
		// GetFamilyByGuid reports.
		Assert.Equal((familyId, guid, Get.GetFamilyByGuid("lib", familyId).RevisionId), (family.InternalName, family.Library, family.RevisionId));
		Assert.Equal((sourceId, true, true), (family.FromSource, family.FromSourceSpecified, family.SourceActive));
		// LastModifiedTime is a string, so it is parsed back with Conversion before the one-minute
		// range check.
		Assert.InRange(Conversion.FromUniversalTimeString(family.LastModifiedTime), DateTime.Now.AddMinutes(-1), DateTime.Now);
	}

	[Fact]
	public void LegacyLibraryCheck()
	{
		CreateLibrary("lib");
		// A new library is created with a partition and is expected not to be an unmigrated legacy
		// library.
		Assert.False(Get.IsUnmigratedLegacyLibrary("lib"));
		// The replacement info sets only DisplayName, leaving PartitionId null, after which the
		// library is expected to count as legacy.
		Set.UpdateLibraryInfo("lib", new LibraryInfo { DisplayName = "legacy" });
		Assert.True(Get.IsUnmigratedLegacyLibrary("lib"));
	}

	[Fact]
	public void HarmlessMistakes()
	{
		// A library with an empty name must neither throw nor appear in the list.
		CreateLibrary("");
		CreateLibrary("lib");
		Assert.Equal("lib", Assert.Single(Get.GetAllLibraries()).Name);

		// Asking for the empty name gives an info whose name and attributes are null rather than
		// an exception.
		var info = Get.GetLibraryInfo("");
		Assert.Null(info.LibraryName);
		Assert.Null(info.Attributes);
	}
}
