/*
 * Extends ParametersManagerBrick with attribute names, element-id formats and file names shared by
 * its subclasses, along with the means to flag the device dataset as modified. InitializeMembers
 * must run before SetDataSetModified. It resolves two elements through the kernel's elements
 * provider, a system device brick and an extra-data parameters manager brick, whose ids it builds
 * by putting the kernel's domain id into the format constants. It then reads the DataSetState
 * attribute from the extra-data brick. SetDataSetModified writes VALID_MODIFIED into that
 * attribute once the device topology is initialized. Releasing drops both references before the
 * base release runs.
 */
using log4net;

using ParametersManager.Architecture;
using ParametersManager.Exceptions;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Modifications;
using ParametersManager.Valorizations;

namespace ATV71Dtm.Services.Common.ParametersManagerTools
{
	/// <summary>
	/// Description résumée de RsxParametersManagerBrick.
	/// </summary>
	public class RsxParametersManagerBrick : ParametersManagerBrick
	{
        /// <summary>
        /// _ATTRIBUTE_FACTORY_VALUE constant
        /// Factory value attribute, containing the default value, used for reset
        /// </summary>
        protected const string _ATTRIBUTE_FACTORY_VALUE = "FactoryValue";

        /// <summary>
        /// _ATTRIBUTE_MAX_VALUE constant
        /// Max value attribute, for double values
        /// </summary>
        protected const string _ATTRIBUTE_MAX_VALUE = "MaxValue";

        /// <summary>
        /// _ATTRIBUTE_MIN_VALUE constant
        /// Min value attribute, for double values
        /// </summary>
        protected const string _ATTRIBUTE_MIN_VALUE = "MinValue";

        /// <summary>
        /// _ATTRIBUTE_MNEMO constant
        /// Mnemonique attribute, applying to ids
        /// </summary>
        protected const string _ATTRIBUTE_MNEMO = "Mnemo";

        /// <summary>
        /// _ATTRIBUTE_PROTECTION constant
        /// Protection attribute
        /// </summary>
        protected const string _ATTRIBUTE_PROTECTION = "Protection";

        /// <summary>
        /// _ATTRIBUTE_VALUE constant
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_VALUE = "Value";

        /// <summary>
        /// _PROPERTY_MODIFIEDFS constant.
        /// </summary>
        protected const string _PROPERTY_MODIFIEDFS = "ModifiedFS";

        /// <summary>
        /// _ATTRIBUTE_UNIT_LABEL_VALUE constant
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_UNIT_LABEL_VALUE = "UnitLabel";

        /// <summary>
        /// _ATTRIBUTE_NB_DECIMAL_VALUE constant
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_NB_DECIMAL_VALUE = "DecimalNb";

        /// <summary>
        /// _ATTRIBUTE_EDITING constant
        /// Editing attribute, controls the current mode of the parameter
        /// </summary>
        protected const string _ATTRIBUTE_EDITING = "editing";

        /// <summary>
        /// _ATTRIBUTE_EEPROMGPZONEVALUE constant
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_EEPROMGPZONEVALUE = "EEPROMGpZoneValue";

        /// <summary>
        /// _CONF_UNIT_ID constant
        /// Id of the unit configuration elements
        /// </summary>
        protected const string _CONF_UNIT_ID = "UNITS";

        /// <summary>
        /// _ATTRIBUTE_CONFNEEDGPINSTANCE constant
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_CONFNEEDGPINSTANCE = "NeedGpInstance";

        /// <summary>
        /// _ATTRIBUTE_READ_ONLY constant.
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_READ_ONLY = "readonly";

        /// <summary>
        /// _ATTRIBUTE_MBADDRESS constant.
        /// Value attribute
        /// </summary>
        protected const string _ATTRIBUTE_MBADDRESS = "mbAddress";

        /// <summary>
        /// _ATTRIBUTE_LONGLABEL constant
        /// Value attribute.
        /// </summary>
        protected const string _ATTRIBUTE_LONGLABEL = "LongLabel";

        /// <summary>
        /// NO_DATASET_MODIFIED constant
        /// State of the dataset for the product
        /// </summary>
        protected const string NO_DATASET_MODIFIED = "NO_DATASET_MODIFIED";

        /// <summary>
        /// VALID_MODIFIED constant
        /// State of the dataset for the product
        /// </summary>
        protected const string VALID_MODIFIED = "VALID_MODIFIED";

        /// <summary>
        /// _SystemDeviceCDExtraDataParameterModel_PMId constant.
        /// </summary>
        protected const string _SystemDeviceCDExtraDataParameterModel_PMId =
            "{0}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// _SystemDeviceDDSystemDevice_PMId constant.
        /// </summary>
        protected const string _SystemDeviceDDSystemDevice_PMId =
            "{0}#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        /// <summary>
        /// _SystemDeviceCDParameterModel_PMId constant.
        /// </summary>
        protected const string _SystemDeviceCDParameterModel_PMId =
            "{0}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";

        /// <summary>
        /// _DataSetStateValue_AttributePath constant.
        /// </summary>
        protected const string _DataSetStateValue_AttributePath =
            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";


        /// <summary>
        /// _PS2_CONFIGURATION_XML_VALIDATION_SCHEMA_NAME constant.
        /// </summary>
        protected const string _PS2_CONFIGURATION_XML_VALIDATION_SCHEMA_NAME =
            @".\data\Schemas\DtmFmk\DeviceDomain\Ps2ParametersManager\CD.PS2PM.Config.xsd";

        /// <summary>
        /// _PS2_PAM_DLL_FILE_XML_NODE_NAME constant.
        /// </summary>
        protected const string _PS2_PAM_DLL_FILE_XML_NODE_NAME = "Ps2PamDll";

        /// <summary>
        /// _PS2_PAM_XML_FILE_XML_NODE_NAME constant.
        /// </summary>
        protected const string _PS2_PAM_XML_FILE_XML_NODE_NAME = "Ps2PamFile";

        /// <summary>
        /// _OPERATIONS_FILE_XML_ATTRIBUTE_NAME constant.
        /// </summary>
        protected const string _OPERATIONS_FILE_XML_ATTRIBUTE_NAME = "file";
        /// <summary>
        /// DataSetState attribute
        /// </summary>
        private UInt16EnumAttribute dataSetState;

        /// <summary>
        /// Members are initialized ?
        /// </summary>
        private bool bMembersInitialized;

        /// <summary>
        /// System devcie supervision driver
        /// </summary>
        private DD.SysDev.Architecture.ISystemDevice systemDevice;

        /// <summary>
        /// Permit to inhibate the attribute value changed event processing in case of needs.
        /// </summary>
        protected bool bInhibateAttributeValueChangedEvent;

        /// <summary>
        /// Members initialization.
        /// </summary>
        protected void InitializeMembers()
        {
            // The lookups run until they succeed once. The id formats take the kernel's DomainId,
            // so a domain id of "D1" gives
            // "D1#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice" for the system device and
            // the matching ExtraData id for the parameters manager brick.
            if (!bMembersInitialized)
            {
                // Get supervision driver instance.
                this.systemDevice = (DD.SysDev.Architecture.ISystemDevice)
                                this.Kernel.ElementsProvider.GetElement<DD.SysDev.Architecture.DeviceBrick>(
                                string.Format(_SystemDeviceDDSystemDevice_PMId, this.Kernel.DomainId));
                
                // Get extra data parameterModel instance
                ParametersManagerBrick theExtraDataPmBrick =  this.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(
                                    string.Format(_SystemDeviceCDExtraDataParameterModel_PMId, this.Kernel.DomainId));

                // The flag is set only inside this branch, so when the extra-data brick is not
                // found the members stay uninitialized and a later call repeats both lookups,
                // assigning systemDevice again.
                if (theExtraDataPmBrick != null)
                {
                    // Get Dataset state modified attribute
                    this.dataSetState = (UInt16EnumAttribute)theExtraDataPmBrick.parameterManagerPort.GetAttribute(_DataSetStateValue_AttributePath);

                    // Initialization counts as complete once the attribute at the fixed path
                    // _DataSetStateValue_AttributePath has been read; the cast above requires that
                    // attribute to be a UInt16EnumAttribute.
                    this.bMembersInitialized = true;
                }
            }
        }

        /// <summary>
        /// Changes dataset state to VALID_MODIFIED
        /// </summary>
        protected void SetDataSetModified()
        {
            // Relies on InitializeMembers having set systemDevice and dataSetState, since both are
            // dereferenced here without checks. Before the topology is initialized the call does
            // nothing and the stored state is left as it is.
            if (this.systemDevice.IsTopologyInitialized)
            {
                // Comparing the string form first means the attribute is written only on a real
                // transition, for example from NO_DATASET_MODIFIED to VALID_MODIFIED. Repeated
                // calls after the state is already VALID_MODIFIED leave it untouched.
                if (this.dataSetState.AsString() != VALID_MODIFIED) 
                {
                    //Set the new state
                    this.dataSetState.ChangeFromString(this, VALID_MODIFIED);
                }           
            }
        }

        /// <summary>
        /// Releases the specified PMObject.
        /// </summary>
        protected override void Releasing()
        {	
            // free supervision drivers instances.
            systemDevice = null;
            // Both references are cleared, but bMembersInitialized keeps its value, so a later
            // InitializeMembers call does not repeat the lookups.
            dataSetState = null;

            // The base release runs only after this class's own references have been cleared.
            base.Releasing();
        }
    }
}
