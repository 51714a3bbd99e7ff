/*
 * Holds parallel arrays of algorithms and results and looks up a result by algorithm.
 */
namespace DaldaRen.ElteTor
{
    using DaldaRen.Tools;

    public class ComputedResult
    {

        public DaldaRen.Tools.Algrithm[] Algrithms { get; set; }
        public object[] Results { get; set; }

        // indexer declaration
        public object this[Algrithm method]
        {
            get 
            {
                object result=null;
                // Scans every entry, so with duplicates the last match wins; no match returns
                // null.
                for (int i=0; i<Algrithms.Length ;i++)
                {
                    if (method == Algrithms[i]) 
                        result =  Results[i];
                }
                return result;
            }
        }
    }
}
