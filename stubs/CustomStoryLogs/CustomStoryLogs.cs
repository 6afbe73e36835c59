/*
 * A stand-in for CustomStoryLogs, another plugin's class that this plugin guards. Its Awake counts
 * the files in the StoryLogs folder of the working directory, so it throws
 * DirectoryNotFoundException where that folder is missing.
 */
using System;
using System.IO;

public class CustomStoryLogs
{
    private void Awake()
    {
        int count = Directory.GetFiles("StoryLogs").Length;
        Console.WriteLine($"Loaded {count} story logs.");
    }
}
