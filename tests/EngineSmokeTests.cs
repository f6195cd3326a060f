using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class EngineSmokeTests
    {
        [Fact]
        public void SplashLoadsAndRuns()
        {
            Engine.Reset();
            Engine.RegisterScene("Splash", () => GameObject.Placeholder("Splash"));
            Engine.LoadFirst("Splash");
            Engine.Run(1f);
            Assert.NotNull(GameObject.Find("Splash"));
        }
    }
}
