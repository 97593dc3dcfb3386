/*
 * A console walk-through of the content-transfer calls against one DB location, taken from the
 * first argument or "example". It creates two libraries, adds a visible domain, two categories and
 * one family to "doors", relinks that family to "catalog" and prints the family revision before
 * and after. It then prints the table of contents and the legacy check, and deletes "catalog". The
 * steps run in this order because each later read expects what the earlier writes stored.
 */
using System;
using System.Linq;
using DCServerProxies;
using ProxyContent.Content;
using ProxyContent.TransferInterface;

namespace Example;

public static class Program
{
	public static void Main(string[] args)
	{
		// One SetUtil object serves as both interfaces, so the writes through set and the reads
		// through get share the sign-in made through get.
		var util = new SetUtil();
		IGetContent get = util;
		ISetContent set = util;
		get.SignIn("user", "password", args.Length > 0 ? args[0] : "example", "localhost");

		// The "catalog" library is used later as the source library for the relink of the "doors"
		// family.
		set.CreateLibrary("doors", Guid.NewGuid());
		set.CreateLibrary("catalog", Guid.NewGuid());
		var libs = get.GetAllLibraries();
		foreach (var lib in libs)
			Console.WriteLine($"library {lib.Id} {lib.Name} {lib.LibraryGuid} {lib.PartitionId}");

		var info = get.GetLibraryInfo("doors");
		Console.WriteLine($"info {info.LibraryName} {info.LibraryId} partition {info.PartitionId}");

		set.AddCategoryDomain("doors", new Domain { Name = "building", IsVisible = true });
		// Builds a two-language name array, where lang holds the language code and Value1 the text
		// for that language.
		Value[] Names(string en, string de) => new[] { new Value { lang = "en", Value1 = en }, new Value { lang = "de", Value1 = de } };
		// The same parameter object is attached to both categories.
		var width = new CategoryParameter { InternalName = "width", UnitType = "length", DisplayName = Names("Width", "Breite") };
		// The last argument is the domain name, so it matches the domain added above, and
		// GetCategories below filters on it.
		set.AddCategories("doors", new[]
		{
			new Category { InternalName = "door", DisplayName = Names("Door", "Tür"), CategoryParameter = new[] { width } },
			new Category { InternalName = "gate", DisplayName = Names("Gate", "Tor"), CategoryParameter = new[] { width } },
		}, "building");
		// With "de", the tests expect DisplayName1 to carry the German name, for example "Tür" for
		// door.
		foreach (var category in get.GetCategories("doors", "building", "de"))
			Console.WriteLine($"category {category.InternalName} '{category.DisplayName1}' parameter {category.CategoryParameter[0].InternalName}");

		var familyId = Guid.NewGuid();
		// The three empty Guids leave the family without a source library, family or revision.
		// Aspects and blobs are parallel arrays, so blob i belongs to aspect i.
		set.AddFamily("doors", "en", familyId, Guid.Empty, Guid.Empty, Guid.Empty, false,
			new[] { new FamilyAspect { AspectName = "geometry", Index = "0" }, new FamilyAspect { AspectName = "preview", Index = "0" } },
			new[] { new byte[] { 1, 2, 3 }, new byte[] { 4 } });
		// Aspects and data come back in the same order, so data[i] is the blob of aspects[i]:
		// geometry has 3 bytes and preview has 1.
		var aspects = get.GetAllFamilyAspects("doors", familyId, out var data);
		for (var i = 0; i < aspects.Length; i++)
			Console.WriteLine($"aspect {aspects[i].AspectName} {aspects[i].Index}: {data[i].Length} bytes");

		Console.WriteLine($"family revision {get.GetFamilyByGuid("doors", familyId).RevisionId}");
		// The relink takes the catalog's numeric Id, not its Guid. The tests expect the TOC to
		// then show the catalog's Guid as FromSource and a new revision, so the two printed
		// revisions differ.
		set.UpdateDerivedFamilyLink("doors", familyId, libs.Single(lib => lib.Name == "catalog").Id, Guid.NewGuid(), true);
		Console.WriteLine($"family revision after relink {get.GetFamilyByGuid("doors", familyId).RevisionId}");

		// The table of contents describes only the library asked for, so Libraries[0] is "doors".
		var toc = get.GetTOC("doors", "en");
		Console.WriteLine($"toc {toc.Libraries[0].DisplayName}: {string.Join(", ", toc.Categories.Select(c => c.DisplayName))}");
		foreach (var family in toc.Families)
			Console.WriteLine($"toc family {family.InternalName} at {family.LastModifiedTime} from {family.FromSource}");

		Console.WriteLine($"unmigrated legacy library: {get.IsUnmigratedLegacyLibrary("doors")}");

		// After this call only "doors" should be listed.
		set.DeleteLibrary("catalog");
		Console.WriteLine($"libraries now: {string.Join(", ", get.GetAllLibraries().Select(lib => lib.Name))}");
	}
}
