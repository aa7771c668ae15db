/*
 * Checks the library's four jobs with one xUnit fact each: MD5 validation of a file, per-kernel id
 * counters, a DataSetState change that waits for the topology to be initialized, and release. Each
 * fact builds its own Kernel, so counters and registered elements never carry over from one fact
 * to another. The nested DriveParametersManager exposes InitializeMembers and SetDataSetModified
 * as separate calls. This lets a fact initialize again after registering more elements, or mark
 * the data set modified after release.
 */
using System;
using System.IO;
using ArchitectureLayer.Architecture;
using ATV71Dtm.Services.Common.Common;
using ATV71Dtm.Services.Common.ParametersManagerTools;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using Xunit;

namespace ATV71Dtm.Services.Common.Tests
{
    /// <summary>
    /// One test per job of the library, with the branches it rests on.
    /// </summary>
    public class JobsTests
    {
        /// <summary>
        /// Path of the DataSetState attribute in the extra-data parameter model
        /// </summary>
        private const string _DataSetStatePath =
            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";

        /// <summary>
        /// A drive parameters manager, the caller of RsxParametersManagerBrick.
        /// </summary>
        private class DriveParametersManager : RsxParametersManagerBrick
        {
            /// <summary>
            /// Initializes the members.
            /// </summary>
            public void Initialize()
            {
                // Unlike the example's MarkModified, this only initializes; the facts decide when
                // to call it and how often.
                this.InitializeMembers();
            }

            /// <summary>
            /// Marks the data set modified.
            /// </summary>
            public void MarkModified()
            {
                // Does not initialize first, so it runs on whatever members the last Initialize
                // left, or on none after release.
                this.SetDataSetModified();
            }
        }

        /// <summary>
        /// J1: valid only for a file whose MD5 is one of the keys; an empty path, a missing file or a key that is only a prefix are not.
        /// </summary>
        [Fact]
        public void ValidateChecksum_AcceptsOnlyAFileWhoseMd5IsAKey()
        {
            // GetTempFileName creates an empty file, and the finally block deletes it even when an
            // assertion fails.
            string thePath = Path.GetTempFileName();
            try
            {
                File.WriteAllText(thePath, "abc");
                // This is expected to be the MD5 of the bytes written above; WriteAllText writes
                // UTF-8 without a BOM, which for these characters is plain ASCII.
                byte[] theMd5 = Convert.FromHexString("900150983cd24fb0d6963f7d28e17f72");
                byte[] theOtherKey = new byte[16];

                Assert.True(ChecksumValidator.ValidateChecksum(thePath, new[] { theOtherKey, theMd5 }));
                // theMd5[..15] is the first 15 of the 16 bytes, so a key that is only a prefix of
                // the hash must not count as a match.
                Assert.False(ChecksumValidator.ValidateChecksum(thePath, new[] { theOtherKey, theMd5[..15] }));
                // An empty path and a missing file are both expected to give false rather than
                // throw.
                Assert.False(ChecksumValidator.ValidateChecksum("", new[] { theMd5 }));
                Assert.False(ChecksumValidator.ValidateChecksum(thePath + ".missing", new[] { theMd5 }));
            }
            finally
            {
                File.Delete(thePath);
            }
        }

        /// <summary>
        /// J2: creators and static calls on one kernel share a counter; another kernel has its own.
        /// </summary>
        [Fact]
        public void GetNewId_SharesOneCounterPerKernel()
        {
            Kernel theKernel = new Kernel("ATV71");
            SimpleUniqueIdCreator theFirstCreator = new SimpleUniqueIdCreator(theKernel);
            SimpleUniqueIdCreator theSecondCreator = new SimpleUniqueIdCreator(theKernel);

            // Ids are decimal strings counted from 0, and every call from either creator or the
            // static method takes the next one.
            Assert.Equal("0", theFirstCreator.GetNewId());
            Assert.Equal("1", theSecondCreator.GetNewId());
            Assert.Equal("2", SimpleUniqueIdCreator._GetNewId(theKernel));
            Assert.Equal("3", theFirstCreator.GetNewId());
            // A new Kernel with the same domain id still starts at 0, so the counter belongs to
            // the kernel instance, not to its DomainId.
            Assert.Equal("0", SimpleUniqueIdCreator._GetNewId(new Kernel("ATV71")));
        }

        /// <summary>
        /// J3: members initialized once the extra-data model is registered; DataSetState changed only once the topology is initialized.
        /// </summary>
        [Fact]
        public void SetDataSetModified_ChangesDataSetStateOnceTopologyIsInitialized()
        {
            Kernel theKernel = new Kernel("ATV71");
            DeviceBrick theSystemDevice = new DeviceBrick();
            theKernel.ElementsProvider.Register("ATV71#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", theSystemDevice);
            DriveParametersManager theBrick = new DriveParametersManager { Kernel = theKernel };
            // The extra-data model is not registered yet; this first Initialize is expected not to
            // throw.
            theBrick.Initialize();

            UInt16EnumAttribute theDataSetState = new UInt16EnumAttribute("NO_DATASET_MODIFIED", "VALID_MODIFIED");
            ParametersManagerBrick theExtraData = new ParametersManagerBrick();
            theExtraData.parameterManagerPort.SetAttribute(_DataSetStatePath, theDataSetState);
            theKernel.ElementsProvider.Register("ATV71#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel", theExtraData);
            // Initializing again after registration is what lets the brick pick up the extra-data
            // model and its DataSetState attribute.
            theBrick.Initialize();

            theBrick.MarkModified();
            // The topology is not initialized, so the value stays at 0, NO_DATASET_MODIFIED.
            Assert.Equal("NO_DATASET_MODIFIED", theDataSetState.AsString());

            theSystemDevice.IsTopologyInitialized = true;
            theBrick.MarkModified();
            // With the topology initialized, the value moves to 1, VALID_MODIFIED.
            Assert.Equal("VALID_MODIFIED", theDataSetState.AsString());
        }

        /// <summary>
        /// J4: releasing drops the driver and hands on to the base.
        /// </summary>
        [Fact]
        public void Release_DropsTheDriverAndHandsOnToTheBase()
        {
            Kernel theKernel = new Kernel("ATV71");
            theKernel.ElementsProvider.Register("ATV71#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", new DeviceBrick());
            DriveParametersManager theBrick = new DriveParametersManager { Kernel = theKernel };
            theBrick.Initialize();

            theBrick.Release();

            // Release ends in Releasing, which clears Kernel.
            Assert.Null(theBrick.Kernel);
            // After release the system device has been dropped, so SetDataSetModified is expected
            // to fail with NullReferenceException rather than report a state.
            Assert.Throws<NullReferenceException>(() => theBrick.MarkModified());
        }
    }
}
