/*
 * Runs the library's four jobs from the command line on one shared kernel. It checks a file
 * against MD5 keys, draws ids from one kernel's counter, sets DataSetState through a drive
 * parameters manager before and after the system device reports its topology initialized, and then
 * releases that brick. The system device and the extra-data parameter model must be registered on
 * the kernel under these exact ids before MarkModified runs, since that is where the brick finds
 * them.
 */
using System;
using System.Linq;
using ArchitectureLayer.Architecture;
using ATV71Dtm.Services.Common.Common;
using ATV71Dtm.Services.Common.ParametersManagerTools;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;

// Usage: dotnet run --project example -- FILE MD5HEX...

// J1: checksum validation
bool theIsValid = ChecksumValidator.ValidateChecksum(args[0], args.Skip(1).Select(Convert.FromHexString));
// Each key is parsed by Convert.FromHexString when ValidateChecksum enumerates the keys, so a key
// with odd length or non-hex characters throws FormatException; with no arguments at all, args[0]
// throws IndexOutOfRangeException first.
Console.WriteLine($"{args[0]} checksum valid: {theIsValid}");

// J2: unique ids on one kernel
Kernel theKernel = new Kernel("ATV71");
SimpleUniqueIdCreator theFirstCreator = new SimpleUniqueIdCreator(theKernel);
SimpleUniqueIdCreator theSecondCreator = new SimpleUniqueIdCreator(theKernel);
// The arguments are evaluated left to right, and both creators and the static call draw from
// theKernel's one counter, so on this fresh kernel the tests expect "ids: 0, 1, 2".
Console.WriteLine($"ids: {theFirstCreator.GetNewId()}, {theSecondCreator.GetNewId()}, {SimpleUniqueIdCreator._GetNewId(theKernel)}");

// J3: the system device and the extra-data parameter model, as RsxParametersManagerBrick finds them
DeviceBrick theSystemDevice = new DeviceBrick();
// The id must match the one the brick looks up character for character, or the system device is
// not found.
theKernel.ElementsProvider.Register("ATV71#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", theSystemDevice);
// Names are given in value order, so the attribute starts at value 0, NO_DATASET_MODIFIED, and
// VALID_MODIFIED is value 1.
UInt16EnumAttribute theDataSetState = new UInt16EnumAttribute("NO_DATASET_MODIFIED", "VALID_MODIFIED");
ParametersManagerBrick theExtraData = new ParametersManagerBrick();
theExtraData.parameterManagerPort.SetAttribute(
    "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value", theDataSetState);
theKernel.ElementsProvider.Register("ATV71#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel", theExtraData);

DriveParametersManager theBrick = new DriveParametersManager { Kernel = theKernel };
// The topology is not yet initialized, so the tests expect DataSetState to stay
// NO_DATASET_MODIFIED here.
theBrick.MarkModified();
Console.WriteLine($"DataSetState, topology not initialized: {theDataSetState.AsString()}");
theSystemDevice.IsTopologyInitialized = true;
// Now that the topology is initialized, the same call moves DataSetState to VALID_MODIFIED.
theBrick.MarkModified();
Console.WriteLine($"DataSetState, topology initialized: {theDataSetState.AsString()}");

// J4: release
theBrick.Release();
// Release ends by clearing Kernel, so this prints True; the tests expect SetDataSetModified to
// throw NullReferenceException after this point.
Console.WriteLine($"brick released, kernel dropped: {theBrick.Kernel == null}");

/// <summary>
/// A drive parameters manager, the caller of RsxParametersManagerBrick.
/// </summary>
class DriveParametersManager : RsxParametersManagerBrick
{
    /// <summary>
    /// Marks the device's data set modified.
    /// </summary>
    public void MarkModified()
    {
        // InitializeMembers runs on every MarkModified, ahead of SetDataSetModified, so the
        // members are taken from the kernel's elements as they are registered at the time of this
        // call.
        this.InitializeMembers();
        this.SetDataSetModified();
    }
}
