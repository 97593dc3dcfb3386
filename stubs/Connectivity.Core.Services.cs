// Stands in for the content server's core services: the knowledge libraries of the principal's DB location.
using System;
using System.Collections;
using Connectivity.Content.Objects;
using Connectivity.Core.DataAccess;
using Connectivity.Core.Objects;
using Connectivity.Core.Security;

namespace Connectivity.Core.Services;

public static class ServiceDecorator<T>
{
	public static T Decorate(T service)
	{
		return service;
	}
}

public interface IKnowledgeLibraryService
{
	ArrayList GetAllKnowledgeLibraries();
	void AddKnowledgeLibrary(string name, Guid libraryGuid, string partitionId);
	void DeleteKnowledgeLibrary(string name);
}

public class KnowledgeLibraryService : IKnowledgeLibraryService
{
	static T Use<T>(Func<Database, T> work)
	{
		return Database.Run(SystemPrincipal.CurrentPrincipal.DBLocation, work);
	}

	public ArrayList GetAllKnowledgeLibraries()
	{
		return Use(db => new ArrayList(db.Libraries));
	}

	public void AddKnowledgeLibrary(string name, Guid libraryGuid, string partitionId)
	{
		Use(db =>
		{
			db.Contents.Add(name, new LibraryContent
			{
				Info = new LibraryInfo
				{
					LibraryName = name,
					DisplayName = name,
					LibraryId = libraryGuid,
					PartitionId = partitionId,
					EffectivePartitionId = partitionId,
					RevisionId = Guid.NewGuid(),
				},
			});
			db.Libraries.Add(new KnowledgeLibrary
			{
				Id = ++db.LastId,
				DatabaseName = name,
				LibraryGuid = libraryGuid,
				CreateDate = DateTime.Now,
			});
			return true;
		});
	}

	public void DeleteKnowledgeLibrary(string name)
	{
		Use(db =>
		{
			db.Contents.Remove(name);
			return db.Libraries.RemoveAll(lib => lib.DatabaseName == name);
		});
	}
}
