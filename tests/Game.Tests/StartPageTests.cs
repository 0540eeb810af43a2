using Xunit;

namespace Game.Tests
{
	public class StartPageTests
	{
		[Fact]
		public void TheGameBootsToTheStartPage()
		{
			using (Run run = new Run())
			{
				run.Do("wait 1");
				Assert.Contains("btPlaySP [up]", run.Screen);
				Assert.Contains("tfLabel \"Play\"", run.Screen);
			}
		}
	}
}
