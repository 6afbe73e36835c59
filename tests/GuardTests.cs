using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace CustomStoryLogsAwakeGuard.Tests
{
    public class GuardTests
    {
        private readonly StringWriter console = new StringWriter();

        /// <summary>
        /// The patch lasts for the whole process, so the jobs are checked in order: the guard is
        /// applied only once CustomStoryLogs is loaded, then swallows what its Awake throws.
        /// </summary>
        [Fact]
        public void GuardsCustomStoryLogsAwake()
        {
            Console.SetOut(console);
            Assert.Contains("Could not find CustomStoryLogs.Awake to guard.", Wake(new Plugin()));

            Type storyLogs = Assembly.Load("CustomStoryLogs").GetType("CustomStoryLogs");
            Assert.Contains("Patched CustomStoryLogs.Awake with exception guard.", Wake(new Plugin()));

            string folder = Directory.CreateTempSubdirectory().FullName;
            Directory.SetCurrentDirectory(folder);
            Assert.Contains("[Warning: CustomStoryLogsAwakeGuard] Suppressed exception during CustomStoryLogs.Awake: DirectoryNotFoundException: ",
                Wake(Activator.CreateInstance(storyLogs)));

            File.WriteAllText(Path.Combine(Directory.CreateDirectory("StoryLogs").FullName, "log.txt"), "");
            Assert.Equal("Loaded 1 story logs." + Environment.NewLine, Wake(Activator.CreateInstance(storyLogs)));
        }

        /// <summary>
        /// Calls the private Awake as Unity does and returns what it wrote to the console.
        /// </summary>
        private string Wake(object component)
        {
            console.GetStringBuilder().Clear();
            component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);
            return console.ToString();
        }
    }
}
