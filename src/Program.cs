/*
 * Clears cached launcher state in the current working directory and then starts the game launcher.
 * Main deletes two files and two folders, with every path taken relative to the working directory.
 * It then starts ESO_Launcher.exe and exits. Any exception stops the remaining steps, including
 * the launch, and is printed instead.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ESO_Repair_Tool
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                Console.WriteLine("ESO Repair Tool Version 1.1");
                // Delete Game.version
                if (File.Exists("Game.version"))
                {
                    Console.WriteLine("Located Game.Version...\n");
                    File.Delete("Game.version");
                    Console.WriteLine("Deleted Game.Version...\n");
                }
                else
                {
                    Console.WriteLine("Unable to Locate Game.Version...\n");
                }
                // Delete eso-launcher.env.production-meta.json
                if (File.Exists("eso-launcher.env.production-meta.json"))
                {
                    Console.WriteLine("Located eso-launcher.env.production-meta.json...\n");
                    File.Delete("eso-launcher.env.production-meta.json");
                    Console.WriteLine("Deleted eso-launcher.env.production-meta.json...\n");
                }
                else
                {
                    Console.WriteLine("Unable to Locate eso-launcher.env.production-meta.json...\n");
                }
                // Erase Meta folder
                EraseDirectory("Meta", true);
                // A missing folder is skipped without error, because EraseDirectory returns false
                // rather than throwing.
                EraseDirectory("Download", true);
                Console.WriteLine("Launching Game...\n");
                var process = new Process();
                process.StartInfo.FileName = "ESO_Launcher.exe";
                process.Start();
                // Waits up to 10000 ms (10 seconds) for the launcher to become idle before this
                // tool exits with code 0.
                process.WaitForInputIdle(10000);
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.ToString());
                // Blocks until Enter is pressed so the error stays readable in the console window.
                Console.ReadLine();
            }
        }
        
        /// <summary>
        /// Returns false if the folder does not exist and true once it has been removed.
        /// </summary>
        public static bool EraseDirectory(string folderPath, bool recursive)
        {
            if (Directory.Exists(folderPath) == false) return false;

            foreach (string file in Directory.GetFiles(folderPath))
            {
                File.Delete(file);
            }

            // Subfolders are emptied and removed first, because the Directory.Delete call below
            // only removes an empty folder. With recursive false, any subfolder makes that call
            // throw.
            if (recursive)
                foreach (string subFolder in Directory.GetDirectories(folderPath))
                    EraseDirectory(subFolder, recursive);

            Directory.Delete(folderPath);
            return true;
        }
    }
}
