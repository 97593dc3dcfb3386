// Stands in for the client's transfer object of a knowledge library.
using System;

namespace ProxyContent.KnowledgeLibrary;

public class KnowledgeLibrary
{
	public long Id, CreateUserId;
	public string Name, PartitionId;
	public Guid LibraryGuid;
	public DateTime CreateDate;
}
