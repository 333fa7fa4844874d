/*
 * Bundles server payment and flow records with a prefix string. No constructor is shown, so both
 * lists are null until set.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model
{
    public class PayRecord
    {
        public List<PosTranPayServerModel> tranpay { get; set; }

        public List<PosTranFlowServerModel> tranflow { get; set; }

        public string prefix { get; set; }
    }
}
