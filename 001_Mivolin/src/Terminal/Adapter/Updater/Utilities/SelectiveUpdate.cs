/*
 * Decides whether a point of sale, identified by merchant and terminal IDs, should take an update,
 * using include and exclude lists of MID/TID pairs read from XML. A list holding an entry with MID
 * "*" sets the default: an include wildcard means update unless excluded, an exclude wildcard
 * means skip unless included, and with no wildcard in either list nothing is updated. Lookups use
 * the first entry for a MID, and "*" as a TID covers each terminal of that merchant.
 */
using System.Collections.Generic;
using System.Xml;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class SelectiveUpdate : ISelectiveUpdate
    {
        public IList<PosDetail> ConvertXMLToPosDetailList(XmlDocument doc, string xpath)
        {
            var values = new List<PosDetail>();
            var nodes = doc.SelectNodes(xpath);

            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // A node missing either attribute makes the indexer return null and .Value
                    // throws; values are taken as written, without trimming.
                    values.Add(new PosDetail(node.Attributes["mid"].Value, node.Attributes["tid"].Value));
                }
            }

            return values;
        }

        public bool UpdateSelected(string mid, string tid, IList<PosDetail> includeValues, IList<PosDetail> excludeValues)
        {
            // With both IDs empty the POS is not filtered and the update goes ahead.
            if (string.IsNullOrEmpty(mid) && string.IsNullOrEmpty(tid)) return true;

            bool updateEnabled = false;

            // The include wildcard is checked first, so it wins when both lists hold one.
            if (ContainsMid(includeValues, "*"))
                updateEnabled = UpdateAlgorithmn(mid, tid, includeValues, excludeValues);
            else if (ContainsMid(excludeValues, "*"))
                updateEnabled = !UpdateAlgorithmn(mid, tid, excludeValues, includeValues);

            return updateEnabled;
        }

        private bool ContainsMid(IEnumerable<PosDetail> values, string mid)
        {
            foreach (PosDetail value in values)
            {
                if (value.Mid == mid) return true;
            }
            return false;
        }

        private string TidValue(IEnumerable<PosDetail> values, string mid)
        {
            foreach (PosDetail value in values)
            {
                if (value.Mid == mid) return value.Tid;
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts from the starred list's default of true and turns false when the other list names
        /// this MID with this TID or with "*"; in the "*" case an exact MID/TID entry in the
        /// starred list restores true. Example: include [*,*] and [M1,T1], exclude [M1,*]: M1/T1
        /// updates, M1/T2 does not.
        /// </summary>
        private bool UpdateAlgorithmn(string mid, string tid, IEnumerable<PosDetail> staredList, IEnumerable<PosDetail> nonStaredList)
        {
            bool updateEnabled = true;
            
            if (ContainsMid(nonStaredList, mid))
            {
                if (TidValue(nonStaredList, mid) == tid)
                {
                    updateEnabled = false;
                }
                else if (TidValue(nonStaredList, mid) == "*")
                {
                    updateEnabled = false;
                    if (ContainsMid(staredList, mid))
                    {
                        if (TidValue(staredList, mid) == tid)
                        {
                            updateEnabled = true;
                        }
                    }
                }
            }
            return updateEnabled;
        }

    }

    public class PosDetail
    {
        private readonly string _mid;
        private readonly string _tid;

        public PosDetail(string mid, string tid)
        {
            _mid = mid;
            _tid = tid;
        }

        public string Mid
        {
            get { return _mid; }
        }

        public string Tid { get { return _tid; } }
    }
}
