// Stand-in for the maker's DTM framework assembly ArchitectureLayer (not to be had):
// the kernel the framework hands to each DTM part, with the elements registered on it.
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Kernel of one DTM domain.
    /// </summary>
    public interface IKernel
    {
        /// <summary>
        /// Id of the domain the kernel runs.
        /// </summary>
        string DomainId { get; }

        /// <summary>
        /// Provider of the elements registered on the kernel.
        /// </summary>
        ElementsProvider ElementsProvider { get; }
    }

    /// <summary>
    /// Stand-in kernel, created by the framework's host (here: the tests and the example).
    /// </summary>
    public class Kernel : IKernel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Kernel"/> class.
        /// </summary>
        /// <param name="domainId">The domain id.</param>
        public Kernel(string domainId)
        {
            this.DomainId = domainId;
            this.ElementsProvider = new ElementsProvider();
        }

        /// <summary>
        /// Id of the domain the kernel runs.
        /// </summary>
        public string DomainId { get; }

        /// <summary>
        /// Provider of the elements registered on the kernel.
        /// </summary>
        public ElementsProvider ElementsProvider { get; }
    }

    /// <summary>
    /// Elements registered by id.
    /// </summary>
    public class ElementsProvider
    {
        /// <summary>
        /// Registered elements by id
        /// </summary>
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        /// <summary>
        /// Registers an element under an id.
        /// </summary>
        /// <param name="id">The element id.</param>
        /// <param name="element">The element.</param>
        public void Register(string id, object element)
        {
            this.elements[id] = element;
        }

        /// <summary>
        /// Gets the element registered under an id.
        /// </summary>
        /// <typeparam name="T">Type of the element</typeparam>
        /// <param name="id">The element id.</param>
        /// <returns>The element as T, or null where there is none</returns>
        public T GetElement<T>(string id) where T : class
        {
            object theElement;
            this.elements.TryGetValue(id, out theElement);
            return theElement as T;
        }
    }
}

namespace ArchitectureLayer.Exceptions
{
}
