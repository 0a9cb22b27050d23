using System;

namespace Config
{
    /// <summary>
    /// Property features of a model
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        /// <summary>
        /// Whether the property is written to Json (false leaves it out)
        /// </summary>
        public bool update = true;
    }
}
