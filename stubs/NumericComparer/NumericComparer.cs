// Stand-in for the ns.NumericComparer helper: natural ("Level 2" before "Level 10") string order,
// handed on to the NaturalSort.Extension package.
using System.Collections;
using System.Collections.Generic;
using NaturalSort.Extension;

namespace ns
{
    public class NumericComparer : IComparer, IComparer<string>
    {
        static readonly IComparer<string> natural = System.StringComparison.OrdinalIgnoreCase.WithNaturalSort();
        public int Compare(string x, string y) => natural.Compare(x, y);
        public int Compare(object x, object y) => Compare(x?.ToString(), y?.ToString());
    }
}
