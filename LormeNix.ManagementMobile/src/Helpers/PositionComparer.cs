/*
 * Orders strings by their index in a given list. Strings absent from it get -1 and sort first;
 * with ["b","a"], "a" sorts after "b".
 */
using System;
using System.Collections.Generic;

namespace LormeNix.ManagementMobile.Helpers
{
    public class PositionComparer : IComparer<string>
    {
        private List<string> List { get; set; }

        public PositionComparer(List<string> list)
        {
            this.List = list;
        }

        public int Compare(string s1, string s2)
        {
            return List.IndexOf(s1).CompareTo(List.IndexOf(s2));
        }
    }
}
