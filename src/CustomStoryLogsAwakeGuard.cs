/*
 * At plugin load, searches every loaded assembly for a type named CustomStoryLogs, takes the Awake
 * method declared on it, and attaches a Harmony finalizer to that method. The finalizer runs after
 * every call to that Awake, logs any exception it threw as a warning, and returns null so the
 * exception does not propagate. Log is assigned first so that both the plugin and the static patch
 * class can write to it. If the type or method cannot be found, only a warning is logged and
 * nothing is patched.
 */
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace CustomStoryLogsAwakeGuard
{
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginGuid = "local.selranex.customstorylogsawakeguard";
        public const string PluginName = "CustomStoryLogsAwakeGuard";
        public const string PluginVersion = "1.0.0";

        internal static ManualLogSource Log;

        private void Awake()
        {
            Log = Logger;

            try
            {
                Type customStoryLogs = FindTypeByName("CustomStoryLogs");
                // DeclaredOnly skips an inherited Awake, so only a method declared on
                // CustomStoryLogs itself is patched. A missing type makes awake null through the
                // null-conditional call.
                MethodInfo awake = customStoryLogs?.GetMethod(
                    "Awake",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly
                );

                if (awake == null)
                {
                    Log.LogWarning("Could not find CustomStoryLogs.Awake to guard.");
                    return;
                }

                Harmony harmony = new Harmony(PluginGuid);
                // The lookup uses NonPublic because Finalizer is internal. Harmony passes the
                // thrown exception in through the parameter named __exception.
                HarmonyMethod finalizer = new HarmonyMethod(typeof(CustomStoryLogsAwakePatch)
                    .GetMethod(nameof(CustomStoryLogsAwakePatch.Finalizer), BindingFlags.Static | BindingFlags.NonPublic));

                harmony.Patch(awake, finalizer: finalizer);

                Log.LogInfo("Patched CustomStoryLogs.Awake with exception guard.");
            }
            catch (Exception ex)
            {
                Log.LogError($"Failed to apply CustomStoryLogsAwakeGuard patch: {ex}");
            }
        }

        /// <summary>
        /// Returns the first type, in assembly enumeration order, whose simple name matches.
        /// Namespaces are ignored, so a same-named type in an earlier assembly would be chosen
        /// instead.
        /// </summary>
        private static Type FindTypeByName(string typeName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                try
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                        if (type.Name == typeName)
                            return type;
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    foreach (Type type in ex.Types)
                    {
                        if (type != null && type.Name == typeName)
                            return type;
                    }
                }
                catch
                {
                    // ignore weird assemblies
                }
            }

            return null;
        }
    }

    internal static class CustomStoryLogsAwakePatch
    {
        internal static Exception Finalizer(Exception __exception)
        {
            if (__exception != null)
            {
                // Only the exception's type name and message are logged, not its stack trace.
                Plugin.Log?.LogWarning(
                    "Suppressed exception during CustomStoryLogs.Awake: " +
                    __exception.GetType().Name + ": " + __exception.Message
                );
            }

            // Null is returned whether or not an exception occurred.
            return null; // swallow exception
        }
    }
}
