/*
 * Hands out string ids that are unique within the process by reading and advancing a counter held
 * in a shared, stored object. The counter lives in the private InternalIdCreator, which is fetched
 * or created through DataStorageTools under the key _SimpleIdCreatorId for a given kernel. Callers
 * going through the same kernel and key therefore draw from one sequence. The instance GetNewId
 * caches the fetched creator after the first successful lookup, while the static _GetNewId looks
 * it up on every call. Ids are decimal counts starting at "0".
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Exceptions;
using DtmStorage.Exceptions;
using DtmTools;
using FunctionsManager.Functions;
using DtmStorage;

namespace ATV71Dtm.Services.Common.Common
{
    /// <summary>
    /// This class implements a simple unique id creator.
    /// This class is limited to one processus execution (which contains all dtm architecture and driver management).
    /// (System restart always create a new processus)
    /// </summary>
    public class SimpleUniqueIdCreator
    {
        /// <summary>
        /// Function name in error messages
        /// </summary>
        private const string _FunctionNameGetInternalIdCreator = "GetInternalIdCreator";

        /// <summary>
        /// Function name in error messages
        /// </summary>
        private const string _FunctionNameSimpleUniqueIdCreator = "SimpleUniqueIdCreator";

        /// <summary>
        /// Parameter name.
        /// </summary>
        private const string _ParameterNameKernel = "kernel";

        /// <summary>
        /// Error message: parameter can not be null
        /// </summary>
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

        /// <summary>
        /// Error message: no id creator assigned
        /// </summary>
        private const string _ErrorMsgNoIdCreatorAssigned = "{0}-{1} : no id creator has been assigned.";

        /// <summary>
        /// Id beginning of simple id creator internal id
        /// </summary>
        public const string _SimpleIdCreatorId = "SimpleIdCreator";

        /// <summary>
        /// Kernel used to access the persistent id creator
        /// </summary>
        private IKernel kernel;

        /// <summary>
        /// Cached internal id creator
        /// </summary>
        private InternalIdCreator internalIdCreator;

        /// <summary>
        /// Internal class used to assign multithreaded unique id
        /// </summary>
        private class InternalIdCreator
        {
            /// <summary>
            /// A private lock target, so no outside code can take the lock that serialises id
            /// allocation.
            /// </summary>
            private readonly object lockObject = new object();

            /// <summary>
            /// Internal counter (allowing an overflow value)
            /// </summary>
            private ulong counter;

            /// <summary>
            /// Get a new id
            /// </summary>
            /// <returns>A new string unique id</returns>
            public string GetNewId()
            {
                string theNewId = null;

                lock(this.lockObject)
                {
                    // Reading and incrementing inside one lock means two threads never receive the
                    // same value from one creator. The value is read before the increment, so a
                    // fresh creator returns "0", then "1", "2" and so on.
                    theNewId = counter.ToString();
                    counter++;
                }
                return theNewId;
            }
        }
        
        #region SimpleUniqueIdCreator methods
        //--------------------------------------
        //SimpleUniqueIdCreator methods
        //--------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleUniqueIdCreator"/> class.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        public SimpleUniqueIdCreator(IKernel kernel)
        {
            // The kernel is only stored here; the creator is looked up lazily on the first
            // GetNewId call.
            this.kernel = kernel;
        }

        public string GetNewId()
        {
            string theNewId = null;
            InternalIdCreator theInternalIdCreator = this.GetInternalIdCreator(this.kernel);
            // Yields null rather than throwing when no creator could be obtained.
            if (theInternalIdCreator != null)
            {
                theNewId = theInternalIdCreator.GetNewId();
            }

            return theNewId;
        }

        public static string _GetNewId(IKernel kernel)
        {
            string theNewId = null;
            // Each static call goes back to storage instead of caching, so it reaches the same
            // stored creator as the instance path for that kernel.
            InternalIdCreator theInternalIdCreator = _GetInternalIdCreator(kernel);
            if (theInternalIdCreator != null)
            {
                theNewId = theInternalIdCreator.GetNewId();
            }

            return theNewId;
        }


        private InternalIdCreator GetInternalIdCreator(IKernel kernel)
        {
            // Caches only a non-null result; if the lookup returns null the field stays null and
            // the next call tries again.
            if (this.internalIdCreator == null)
            {
                this.internalIdCreator = _GetPersistentInternalIdCreator(kernel);
            }

            return this.internalIdCreator;
        }

        private static InternalIdCreator _GetInternalIdCreator(IKernel kernel)
        {
            return _GetPersistentInternalIdCreator(kernel);
        }

        /// <summary>
        /// _GetPersistentInternalIdCreator
        /// </summary>
        /// <param name="kernel">mdl kernel</param>
        /// <returns>internal id creator</returns>
        private static InternalIdCreator _GetPersistentInternalIdCreator(IKernel kernel)
        {
            // Looks up the data stored under _SimpleIdCreatorId for this kernel and passes
            // _CreatePersistentInternalIdCreator as the factory used to build it. The cast
            // requires whatever sits under that key to be an InternalIdCreator.
            return (InternalIdCreator)DataStorageTools._GetDtmDataWithCreate(kernel, _SimpleIdCreatorId, new DataStorageTools.DataParameterLessCreatorDefault(_CreatePersistentInternalIdCreator));
        }

        /// <summary>
        /// Create persistent internal id creator
        /// </summary>
        /// <returns>An instance of internale id creator</returns>
        private static InternalIdCreator _CreatePersistentInternalIdCreator()
        {
            // A new creator starts with its counter at zero, so its first id is "0".
            return new InternalIdCreator();
        }
        #endregion // SimpleUniqueIdCreator methods end
    }
}
