/*
 * Uses reflection to check that every string resource of two resource classes, and the text of
 * each interrupt source, is non-empty.
 */
using System;
using System.Linq;
using System.Reflection;
using SolmeLin.Core.Models;
using SolmeLin.Shell.Dialogs;
using Xunit;

namespace SolmeLin.Tests.Foundation
{
	public class ResourceTests
	{
		[Theory]
		[InlineData("SolmeLin.Properties.Resources")]
		[InlineData("SolmeLin.Shell.Properties.Resources")]
		public void EveryKeyHasText(string classname)
		{
			// Passing true makes GetType throw when the class is missing, so a renamed class fails
			// here.
			Type resources = typeof(DVITInterruption).Assembly.GetType(classname, true);
			var keys = resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
				.Where(p => p.PropertyType == typeof(string)).ToList();
			Assert.NotEmpty(keys);
			// The key's name is the failure message, so a failing case names the resource that
			// lacks text.
			foreach (var key in keys)
				Assert.False(string.IsNullOrEmpty((string)key.GetValue(null)), key.Name);
		}

		[Fact]
		public void InterruptSourcesHaveText()
		{
			foreach (Enum_DVITInterruption e in Enum.GetValues(typeof(Enum_DVITInterruption)))
				Assert.False(string.IsNullOrEmpty(new DVITInterruption(e).ToString()), e.ToString());
			Assert.Equal("[K33]X3 rising edge", new ATCHID(33).ToString());
		}
	}
}
