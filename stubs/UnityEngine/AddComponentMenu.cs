// Part of the stand-in for the Unity engine: an editor menu entry for a component.
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;

        public AddComponentMenu(string menuName)
        {
            componentMenu = menuName;
        }
    }
}
