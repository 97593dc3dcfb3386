// Stands in for the content server's knowledge library record.
using System;

namespace Connectivity.Core.Objects;

public class KnowledgeLibrary
{
	public long Id, CreateUser;
	public string DatabaseName;
	public Guid LibraryGuid;
	public DateTime CreateDate;
}
