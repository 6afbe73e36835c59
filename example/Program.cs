/*
 * Plays the host's part, as BepInEx and Unity would: with CustomStoryLogs's assembly loaded, it
 * creates the plugin and calls its private Awake, then does the same with CustomStoryLogs.
 */
using System.Reflection;

namespace CustomStoryLogsAwakeGuard.Example
{
    public static class Program
    {
        public static void Main()
        {
            Assembly.Load("CustomStoryLogs");
            Wake(new Plugin());
            Wake(new CustomStoryLogs());
        }

        private static void Wake(object component)
        {
            component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);
        }
    }
}
