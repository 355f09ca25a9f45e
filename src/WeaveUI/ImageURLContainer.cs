using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System;
using UnityEngine;

namespace WeaveUI {
    /// <summary>
    /// This class holds the URLs to the avatar options.
    /// This will eitherbe edited in the inspector
    /// οr the contents of the file will be overwritten at runtime.
    /// </summary>
    [Serializable]
    public class ImageURLContainer : ScriptableObject, IService {

        [SerializeField] private ImageURLData[] imageUrls = null;
        public ImageURLData[] ImageUrls { get { return imageUrls; } }

        /// <summary>
        /// Returns the URL of the first entry with this image type, or an empty string if none
        /// matches.
        /// </summary>
        public string GetURLBasedOnUploadImageType(string uploadedImageType) {
            foreach (ImageURLData data in imageUrls) {
                if (data.ImageType == uploadedImageType) {
                    return data.URL;
                }
            }
            return string.Empty;
        }

        [Serializable]
        public class ImageURLData {
            [SerializeField, ConstantTag(typeof(string), typeof(UploadedImageType))] 
            private string imageType;
            public string ImageType { get { return imageType; } }
            [SerializeField] private string url;
            public string URL { get { return url; } }
            /// <summary>
            /// Entries that cannot be selected stay available for type lookups but are left out of
            /// the avatar picker.
            /// </summary>
            [SerializeField] private bool canBeSelected = true;
            public bool CanBeSelected { get { return canBeSelected; } }
        }
    }
}
