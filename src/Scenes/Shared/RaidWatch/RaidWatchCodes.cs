/*
 * Holds the saved raid enemy codes, which RaidWatch filters and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;

namespace Scenes.Shared.RaidWatch {
    public class RaidWatchCodes : SavableSingleton<RaidWatchCodes> {
        public List<int> codes = new List<int>();
    }
}
