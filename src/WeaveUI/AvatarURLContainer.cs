using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace WeaveUI {
    /// <summary>
    /// This class holds the URLs to the avatar options.
    /// This will eitherbe edited in the inspector
    /// οr the contents of the file will be overwritten at runtime.
    /// </summary>
    [System.Serializable]
    public class AvatarURLContainer : ScriptableObject, IService {
        [SerializeField] private string[] avatarIconURLs = null;
        public string[] AvatarIconURLs { get { return avatarIconURLs; } }
    }
}
