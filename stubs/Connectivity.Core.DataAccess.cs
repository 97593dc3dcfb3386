// Stands in for the content server's database: an in-memory store, one database per DB location.
using System;
using System.Collections.Generic;
using Connectivity.Content.Objects;
using Connectivity.Core.Objects;

namespace Connectivity.Core.DataAccess;

public class Database
{
	static readonly Dictionary<string, Database> s_databases = new Dictionary<string, Database>();

	public readonly List<KnowledgeLibrary> Libraries = new List<KnowledgeLibrary>();
	public readonly Dictionary<string, LibraryContent> Contents = new Dictionary<string, LibraryContent>();
	public long LastId;

	public static T Run<T>(string dbLocation, Func<Database, T> work)
	{
		Database db;
		lock (s_databases)
		{
			if (!s_databases.TryGetValue(dbLocation, out db))
				s_databases.Add(dbLocation, db = new Database());
		}

		lock (db)
			return work(db);
	}
}

public class LibraryContent
{
	public LibraryInfo Info;
	public readonly List<Domain> Domains = new List<Domain>();
	public readonly CategoryList Categories = new CategoryList();
	public readonly List<Family> Families = new List<Family>();
}
