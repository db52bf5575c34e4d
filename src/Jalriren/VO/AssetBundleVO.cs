/*
 * Describes one asset bundle entry and converts its stored checksum string and type name into a
 * CRC, a Hash128 and a Unity type.
 */
using System;
using UnityEngine;

namespace Jalriren.VO {
    public class AssetBundleVO {
        public int id;
        public string asset_bundle_name;
        public string asset_name;
        public string type;
        public string crc_ios;                 //!< CRC
        public string crc_android;                 //!< CRC

        /// <summary>
        /// Parses crc_android on every platform. A null or non-numeric string makes uint.Parse
        /// throw.
        /// </summary>
        public uint CRC {
            get {
                return uint.Parse(crc_android);
            }
        }
        /// <summary>
        /// Places the CRC in the last of the four Hash128 parts and sets the other three to zero.
        /// </summary>
        public Hash128 hash {
            get {
                return new Hash128(0U,0U,0U,CRC);
            }
        }
        /// <summary>
        /// Maps four type names to Unity types. Any other name is logged and yields null.
        /// </summary>
        public Type GetAssetType() {
            switch(this.type) {
            case "GameObject":        return typeof(GameObject);
            case "Texture2D":         return typeof(Texture2D);
            case "TextAsset":         return typeof(TextAsset);
            case "AudioClip":         return typeof(AudioClip);
            }
            Debug.logger.LogError("Error", "not implemented type! Please implement.");
            return null;
        }
    }
}
