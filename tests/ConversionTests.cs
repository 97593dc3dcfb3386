/*
 * Checks the round trips of Conversion. DateTime.MinValue and null are the empty ends of the time
 * strings. A time must come back from its UTC "yyyy-MM-dd HH:mm:ss" string with a trailing "Z".
 * Bitmaps and icons must keep their size through a string, with null images giving an empty string
 * and empty strings giving null.
 */
using System;
using System.Drawing;
using DCServerProxies;
using Xunit;

namespace DCServerProxies.Tests;

public class ConversionTests
{
	[Fact]
	public void UniversalTimeStrings()
	{
		Assert.Null(Conversion.ToUniversalTimeString(DateTime.MinValue));
		Assert.Equal(DateTime.MinValue, Conversion.FromUniversalTimeString(null));

		// Whole seconds only, because the format has no fraction. DateTime equality ignores Kind
		// and compares ticks, so the parsed value must be back in local time: in a zone two hours
		// ahead of UTC this is "2026-07-01 11:45:30Z".
		var time = new DateTime(2026, 7, 1, 13, 45, 30, DateTimeKind.Local);
		Assert.Equal(time.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + "Z", Conversion.ToUniversalTimeString(time));
		Assert.Equal(time, Conversion.FromUniversalTimeString(Conversion.ToUniversalTimeString(time)));
	}

	[Fact]
	public void IconAndBitmapStrings()
	{
		// A missing image maps to an empty string, and a null or empty string maps back to null.
		Assert.Equal(string.Empty, Conversion.GetBitmapAsString(null));
		Assert.Null(Conversion.GetBitmapFromString(string.Empty));
		Assert.Equal(string.Empty, Conversion.GetIconAsString(null));
		Assert.Null(Conversion.GetIconFromString(null));

		// The decoded bitmap is disposed after its 7 by 5 size is checked.
		using (var bitmap = Conversion.GetBitmapFromString(Conversion.GetBitmapAsString(new Bitmap(7, 5))))
			Assert.Equal(new Size(7, 5), bitmap.Size);

		using (var icon = Conversion.GetIconFromString(Conversion.GetIconAsString(SystemIcons.Application)))
			Assert.Equal(SystemIcons.Application.Size, icon.Size);
	}
}
