// Stand-in for the maker's DTM framework assembly ParametersManager (not to be had):
// the parameters manager brick, its port to the attributes it holds, and the UInt16 enum attribute.
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace ParametersManager.Architecture
{
    /// <summary>
    /// Parameters manager brick.
    /// </summary>
    public class ParametersManagerBrick
    {
        /// <summary>
        /// Port to the attributes held by the brick.
        /// </summary>
        public readonly ParameterManagerPort parameterManagerPort = new ParameterManagerPort();

        /// <summary>
        /// Kernel given by the framework.
        /// </summary>
        public IKernel Kernel { get; set; }

        /// <summary>
        /// Releases the brick: the framework's call, ending in <see cref="Releasing"/>.
        /// </summary>
        public void Release()
        {
            this.Releasing();
        }

        /// <summary>
        /// Frees what the brick holds of the framework.
        /// </summary>
        protected virtual void Releasing()
        {
            this.Kernel = null;
        }
    }

    /// <summary>
    /// Port to the attributes held by a parameters manager brick, by path.
    /// </summary>
    public class ParameterManagerPort
    {
        /// <summary>
        /// Attributes by path
        /// </summary>
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Holds an attribute under a path.
        /// </summary>
        /// <param name="path">The attribute path.</param>
        /// <param name="attribute">The attribute.</param>
        public void SetAttribute(string path, object attribute)
        {
            this.attributes[path] = attribute;
        }

        /// <summary>
        /// Gets the attribute held under a path.
        /// </summary>
        /// <param name="path">The attribute path.</param>
        /// <returns>The attribute</returns>
        public object GetAttribute(string path)
        {
            return this.attributes[path];
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>
    /// UInt16 value with a name for each value.
    /// </summary>
    public class UInt16EnumAttribute
    {
        /// <summary>
        /// Name of each value, the value being the index
        /// </summary>
        private readonly string[] names;

        /// <summary>
        /// Current value
        /// </summary>
        private ushort value;

        /// <summary>
        /// Initializes a new instance of the <see cref="UInt16EnumAttribute"/> class, at value 0.
        /// </summary>
        /// <param name="names">The name of each value, from 0.</param>
        public UInt16EnumAttribute(params string[] names)
        {
            this.names = names;
        }

        /// <summary>
        /// Gets the name of the current value.
        /// </summary>
        /// <returns>The name of the current value</returns>
        public string AsString()
        {
            return this.names[this.value];
        }

        /// <summary>
        /// Sets the value that has a name.
        /// </summary>
        /// <param name="sender">Who changes the value.</param>
        /// <param name="value">The name of the new value.</param>
        public void ChangeFromString(object sender, string value)
        {
            int theIndex = Array.IndexOf(this.names, value);
            if (theIndex < 0)
            {
                throw new ArgumentException("Unknown value name: " + value, "value");
            }
            this.value = (ushort)theIndex;
        }
    }
}

namespace ParametersManager.Exceptions
{
}

namespace ParametersManager.Valorizations.Modifications
{
}
