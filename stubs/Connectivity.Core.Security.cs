// Stands in for the content server's security: the principal of the thread names its DB location and library.
using System;

namespace Connectivity.Core.Security;

public class SystemPrincipal : IDisposable
{
	[ThreadStatic]
	static SystemPrincipal s_current;

	SystemPrincipal m_previous;

	public string Token, DBLocation, LibraryName;

	public static SystemPrincipal CurrentPrincipal => s_current;

	public static void Assign()
	{
		s_current = new SystemPrincipal { Token = Guid.NewGuid().ToString() };
	}

	public static IDisposable Assign(string token, string dbLocation, string libraryName)
	{
		return s_current = new SystemPrincipal
		{
			Token = token,
			DBLocation = dbLocation,
			LibraryName = libraryName,
			m_previous = s_current,
		};
	}

	public void SetDBLocation(string dbLocation)
	{
		DBLocation = dbLocation;
	}

	public void Dispose()
	{
		s_current = m_previous;
	}
}
