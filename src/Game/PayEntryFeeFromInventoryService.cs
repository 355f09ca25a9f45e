using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Weave;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Holds no state and no logic.
    /// </summary>
    public class PayEntryFeeFromInventoryService : IService
    {
        public PayEntryFeeFromInventoryService()
        {
        }
    }
}
