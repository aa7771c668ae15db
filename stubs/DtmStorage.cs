// Stand-in for the maker's DTM framework assembly DtmStorage (not to be had):
// the DTM data kept for each kernel, by id.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ArchitectureLayer.Architecture;

namespace DtmStorage
{
    /// <summary>
    /// Access to the DTM data of a kernel.
    /// </summary>
    public static class DataStorageTools
    {
        /// <summary>
        /// Creates a DTM data.
        /// </summary>
        /// <returns>The new data</returns>
        public delegate object DataParameterLessCreatorDefault();

        /// <summary>
        /// DTM data of each kernel, by id
        /// </summary>
        private static readonly ConditionalWeakTable<IKernel, Dictionary<string, object>> dtmData =
            new ConditionalWeakTable<IKernel, Dictionary<string, object>>();

        /// <summary>
        /// Gets the DTM data stored under an id for a kernel, creating and storing it where there is none yet.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        /// <param name="id">The data id.</param>
        /// <param name="creator">Creates the data where there is none yet.</param>
        /// <returns>The stored data</returns>
        public static object _GetDtmDataWithCreate(IKernel kernel, string id, DataParameterLessCreatorDefault creator)
        {
            Dictionary<string, object> theKernelData = dtmData.GetOrCreateValue(kernel);
            lock (theKernelData)
            {
                object theData;
                if (!theKernelData.TryGetValue(id, out theData))
                {
                    theData = creator();
                    theKernelData[id] = theData;
                }
                return theData;
            }
        }
    }
}

namespace DtmStorage.Exceptions
{
}
