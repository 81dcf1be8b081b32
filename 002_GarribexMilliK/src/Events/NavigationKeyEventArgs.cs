using System;

namespace Garribex.MilliK.Events
{
    /// <summary>
    /// Event arguments for navigation key events
    /// </summary>
    public class NavigationKeyEventArgs : EventArgs
    {
        /// <summary>
        /// The key is fixed at construction and exposed read-only, so every handler sees the same
        /// value.
        /// </summary>
        private NavigationKey key;

        /// <summary>
        /// Creates an instance of the NavigationKeyEventArgs class
        /// </summary>
        /// <param name="key">Navigation key used</param>
        public NavigationKeyEventArgs(NavigationKey key)
        {
            this.key= key;
        }

        /// <summary>
        /// Gets the navigation key used
        /// </summary>
        public NavigationKey Key
        {
            get { return key; }
        }
    }
}
