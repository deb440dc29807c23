// STAND-IN OPERATING SYSTEM PART: replaces the Windows power plans (powrprof) on machines without
// them. It keeps the plans in powerplans.txt in the settings folder, one "guid;name" per line, the
// active plan marked with a leading "*"; switching the active plan rewrites the file. A missing
// file is created with the three stock Windows plans, Balanced active.
using System;
using System.Collections.Generic;
using System.IO;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities
{
    internal static class PowerPlanFile
    {
        public static string FilePath
        {
            get { return Path.Combine(Setting.SettingsPath, "powerplans.txt"); }
        }

        public static List<ItemIdentity> ReadPlans()
        {
            List<ItemIdentity> plans = new List<ItemIdentity>();
            foreach (string line in Lines())
            {
                string[] parts = line.TrimStart('*').Split(new[] { ';' }, 2);
                if (parts.Length < 2)
                    continue;
                ItemIdentity plan = new ItemIdentity();
                plan.Id = new Guid(parts[0].Trim());
                plan.Name = parts[1].Trim();
                plan.Index = (uint)plans.Count;
                plans.Add(plan);
            }
            return plans;
        }

        public static Guid GetActivePlan()
        {
            foreach (string line in Lines())
            {
                if (line.StartsWith("*"))
                    return new Guid(line.TrimStart('*').Split(';')[0].Trim());
            }
            return Guid.Empty;
        }

        public static void SetActivePlan(Guid id)
        {
            List<string> lines = new List<string>();
            bool found = false;
            foreach (string line in Lines())
            {
                string plain = line.TrimStart('*');
                bool active = plain.Contains(";") && new Guid(plain.Split(';')[0].Trim()) == id;
                found |= active;
                lines.Add((active ? "*" : string.Empty) + plain);
            }
            if (!found)
                throw new InvalidOperationException("Unknown power plan " + id);
            File.WriteAllLines(FilePath, lines.ToArray());
        }

        private static string[] Lines()
        {
            if (!File.Exists(FilePath))
            {
                File.WriteAllLines(FilePath, new[] {
                    "*381b4222-f694-41f0-9685-ff5bb260df2e;Balanced",
                    "8c5e7fda-e8bf-4a96-9a85-a6e23a8c635c;High performance",
                    "a1841308-3541-4fab-bc81-f71556f20b4a;Power saver" });
            }
            return File.ReadAllLines(FilePath);
        }
    }
}
