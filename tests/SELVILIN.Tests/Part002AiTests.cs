using System.Collections.Generic;
using SELVILIN.AI;
using UnityEngine;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part002AiTests : EngineTest
	{
		[Fact]
		public void EntitiesMatchByNameOrByKind()
		{
			ObjectEntity Named(string pName) => ScriptableObject.CreateInstance<ObjectEntity>().Set("_name", pName);
			ObjectEntity knife = Named("knife");

			Assert.True(knife.Equals(Named("knife")));
			Assert.False(knife.Equals(Named("fork")));
			Assert.Single(new HashSet<IPatient> { knife, Named("knife") });
			Assert.True(new XEntity().Equals(new XEntity()));
		}
	}
}
