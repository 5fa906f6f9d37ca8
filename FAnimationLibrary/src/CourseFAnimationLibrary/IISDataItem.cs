/*
 * Parses one '|'-separated record: the first four fields become names and GUIDs, and the fifth
 * sets a Type code.
 */
using System;

namespace Drabenex.Course.WPF.CourseFAnimationLibrary
{
    public class IISDataItem
    {
        public IISDataItem(string iisStr)
        {
            var strs = iisStr.Split('|');

            VirtualName = strs[0];
            RealName = strs[1];
            SnapshotGuid = strs[2];
            Guid = strs[3];
            // The comparison ignores case, so ".GIF" and ".gif" both give "2" and any other fifth
            // field gives "1". Fewer than five fields throws IndexOutOfRangeException, and fields
            // after the fifth are ignored.
            if (strs[4].ToLower() == ".gif")
            {
                Type = "2";
            }
            else
            {
                Type = "1";
            }
        }


        public string SnapshotGuid { get; set; }

        public string VirtualName { get; set; }

        public string RealName { get; set; }

        public string Guid { get; set; }

        public string Type { get; set; }

    }
}
