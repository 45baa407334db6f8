// Stand-in for Tenorshare.UI's Accent: a named colour dictionary loaded from its address.
using System;
using System.Windows;

namespace Tenorshare.UI
{
    public class Accent
    {
        public Accent(string name, Uri resourceAddress)
        {
            this.Name = name;
            this.Resources = new ResourceDictionary() { Source = resourceAddress };
        }

        public string Name { get; set; }

        public ResourceDictionary Resources { get; set; }
    }
}
