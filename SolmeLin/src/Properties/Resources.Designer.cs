namespace SolmeLin.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					var temp = new global::System.Resources.ResourceManager("SolmeLin.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string ATCH_CF
		{
			get { return ResourceManager.GetString("ATCH_CF", resourceCulture); }
		}

		internal static string ATCH_DE
		{
			get { return ResourceManager.GetString("ATCH_DE", resourceCulture); }
		}

		internal static string ATCH_E
		{
			get { return ResourceManager.GetString("ATCH_E", resourceCulture); }
		}

		internal static string ATCH_TIM0
		{
			get { return ResourceManager.GetString("ATCH_TIM0", resourceCulture); }
		}

		internal static string ATCH_TIM1
		{
			get { return ResourceManager.GetString("ATCH_TIM1", resourceCulture); }
		}

		internal static string ATCH_UE
		{
			get { return ResourceManager.GetString("ATCH_UE", resourceCulture); }
		}

		internal static string ATCH_YF
		{
			get { return ResourceManager.GetString("ATCH_YF", resourceCulture); }
		}

		internal static string CalendarFormatError
		{
			get { return ResourceManager.GetString("CalendarFormatError", resourceCulture); }
		}

		internal static string ClockTimeFormatError
		{
			get { return ResourceManager.GetString("ClockTimeFormatError", resourceCulture); }
		}

		internal static string Diagram
		{
			get { return ResourceManager.GetString("Diagram", resourceCulture); }
		}

		internal static string EPID_AdjustStatus
		{
			get { return ResourceManager.GetString("EPID_AdjustStatus", resourceCulture); }
		}

		internal static string EPID_CD
		{
			get { return ResourceManager.GetString("EPID_CD", resourceCulture); }
		}

		internal static string EPID_CI
		{
			get { return ResourceManager.GetString("EPID_CI", resourceCulture); }
		}

		internal static string EPID_CalcRange
		{
			get { return ResourceManager.GetString("EPID_CalcRange", resourceCulture); }
		}

		internal static string EPID_CalcVolume
		{
			get { return ResourceManager.GetString("EPID_CalcVolume", resourceCulture); }
		}

		internal static string EPID_DeadZone
		{
			get { return ResourceManager.GetString("EPID_DeadZone", resourceCulture); }
		}

		internal static string EPID_ErrorCode
		{
			get { return ResourceManager.GetString("EPID_ErrorCode", resourceCulture); }
		}

		internal static string EPID_Hint_AdjustStatus
		{
			get { return ResourceManager.GetString("EPID_Hint_AdjustStatus", resourceCulture); }
		}

		internal static string EPID_Hint_Helper
		{
			get { return ResourceManager.GetString("EPID_Hint_Helper", resourceCulture); }
		}

		internal static string EPID_Hint_Minute
		{
			get { return ResourceManager.GetString("EPID_Hint_Minute", resourceCulture); }
		}

		internal static string EPID_Hint_Ms
		{
			get { return ResourceManager.GetString("EPID_Hint_Ms", resourceCulture); }
		}

		internal static string EPID_Mode_Custom
		{
			get { return ResourceManager.GetString("EPID_Mode_Custom", resourceCulture); }
		}

		internal static string EPID_Mode_Handle
		{
			get { return ResourceManager.GetString("EPID_Mode_Handle", resourceCulture); }
		}

		internal static string EPID_Mode_Suitilize
		{
			get { return ResourceManager.GetString("EPID_Mode_Suitilize", resourceCulture); }
		}

		internal static string EPID_OutputType_D
		{
			get { return ResourceManager.GetString("EPID_OutputType_D", resourceCulture); }
		}

		internal static string EPID_OutputType_M
		{
			get { return ResourceManager.GetString("EPID_OutputType_M", resourceCulture); }
		}

		internal static string EPID_OutputType_Y
		{
			get { return ResourceManager.GetString("EPID_OutputType_Y", resourceCulture); }
		}

		internal static string EPID_PIDConfig
		{
			get { return ResourceManager.GetString("EPID_PIDConfig", resourceCulture); }
		}

		internal static string EPID_PIDMode
		{
			get { return ResourceManager.GetString("EPID_PIDMode", resourceCulture); }
		}

		internal static string EPID_RateBenefit
		{
			get { return ResourceManager.GetString("EPID_RateBenefit", resourceCulture); }
		}

		internal static string EPID_Reserved
		{
			get { return ResourceManager.GetString("EPID_Reserved", resourceCulture); }
		}

		internal static string EPID_SamplePeriod
		{
			get { return ResourceManager.GetString("EPID_SamplePeriod", resourceCulture); }
		}

		internal static string EPID_SelfAdjust
		{
			get { return ResourceManager.GetString("EPID_SelfAdjust", resourceCulture); }
		}

		internal static string EPID_SelfAdjustTimeout
		{
			get { return ResourceManager.GetString("EPID_SelfAdjustTimeout", resourceCulture); }
		}

		internal static string EPID_Status_Complete
		{
			get { return ResourceManager.GetString("EPID_Status_Complete", resourceCulture); }
		}

		internal static string EPID_Status_Failed
		{
			get { return ResourceManager.GetString("EPID_Status_Failed", resourceCulture); }
		}

		internal static string EPID_Status_Running
		{
			get { return ResourceManager.GetString("EPID_Status_Running", resourceCulture); }
		}

		internal static string EPID_TD
		{
			get { return ResourceManager.GetString("EPID_TD", resourceCulture); }
		}

		internal static string EPID_TI
		{
			get { return ResourceManager.GetString("EPID_TI", resourceCulture); }
		}

		internal static string EPID_V0
		{
			get { return ResourceManager.GetString("EPID_V0", resourceCulture); }
		}

		internal static string EPID_V1
		{
			get { return ResourceManager.GetString("EPID_V1", resourceCulture); }
		}

		internal static string FBDException_CannotPutVerticalLineAtFirstColumn
		{
			get { return ResourceManager.GetString("FBDException_CannotPutVerticalLineAtFirstColumn", resourceCulture); }
		}

		internal static string FBDException_CannotPutVerticalLineAtFirstRow
		{
			get { return ResourceManager.GetString("FBDException_CannotPutVerticalLineAtFirstRow", resourceCulture); }
		}

		internal static string FBDException_CannotPutVerticalLineInRect
		{
			get { return ResourceManager.GetString("FBDException_CannotPutVerticalLineInRect", resourceCulture); }
		}

		internal static string FBDException_CannotPutVerticalLineWithKnockedUnit
		{
			get { return ResourceManager.GetString("FBDException_CannotPutVerticalLineWithKnockedUnit", resourceCulture); }
		}

		internal static string HereFusionError
		{
			get { return ResourceManager.GetString("HereFusionError", resourceCulture); }
		}

		internal static string HereOpenError
		{
			get { return ResourceManager.GetString("HereOpenError", resourceCulture); }
		}

		internal static string HereShortError
		{
			get { return ResourceManager.GetString("HereShortError", resourceCulture); }
		}

		internal static string IOAccess_None
		{
			get { return ResourceManager.GetString("IOAccess_None", resourceCulture); }
		}

		internal static string IOAccess_ReadOnly
		{
			get { return ResourceManager.GetString("IOAccess_ReadOnly", resourceCulture); }
		}

		internal static string IOAccess_ReadWrite
		{
			get { return ResourceManager.GetString("IOAccess_ReadWrite", resourceCulture); }
		}

		internal static string IOAccess_RetentiveInput
		{
			get { return ResourceManager.GetString("IOAccess_RetentiveInput", resourceCulture); }
		}

		internal static string IOAccess_WriteOnly
		{
			get { return ResourceManager.GetString("IOAccess_WriteOnly", resourceCulture); }
		}

		internal static string InstError_ORBRight
		{
			get { return ResourceManager.GetString("InstError_ORBRight", resourceCulture); }
		}

		internal static string InstError_POPInvalid
		{
			get { return ResourceManager.GetString("InstError_POPInvalid", resourceCulture); }
		}

		internal static string InstError_POPMustBe
		{
			get { return ResourceManager.GetString("InstError_POPMustBe", resourceCulture); }
		}

		internal static string Modbus_Function_Code
		{
			get { return ResourceManager.GetString("Modbus_Function_Code", resourceCulture); }
		}

		internal static string Modbus_Master_Register
		{
			get { return ResourceManager.GetString("Modbus_Master_Register", resourceCulture); }
		}

		internal static string Modbus_ReadCoil
		{
			get { return ResourceManager.GetString("Modbus_ReadCoil", resourceCulture); }
		}

		internal static string Modbus_ReadDisperse
		{
			get { return ResourceManager.GetString("Modbus_ReadDisperse", resourceCulture); }
		}

		internal static string Modbus_ReadHold
		{
			get { return ResourceManager.GetString("Modbus_ReadHold", resourceCulture); }
		}

		internal static string Modbus_ReadInput
		{
			get { return ResourceManager.GetString("Modbus_ReadInput", resourceCulture); }
		}

		internal static string Modbus_Slave_Length
		{
			get { return ResourceManager.GetString("Modbus_Slave_Length", resourceCulture); }
		}

		internal static string Modbus_Slave_Register
		{
			get { return ResourceManager.GetString("Modbus_Slave_Register", resourceCulture); }
		}

		internal static string Modbus_Slave_Station_Number
		{
			get { return ResourceManager.GetString("Modbus_Slave_Station_Number", resourceCulture); }
		}

		internal static string Modbus_WriteMultipleCoil
		{
			get { return ResourceManager.GetString("Modbus_WriteMultipleCoil", resourceCulture); }
		}

		internal static string Modbus_WriteMultipleValue
		{
			get { return ResourceManager.GetString("Modbus_WriteMultipleValue", resourceCulture); }
		}

		internal static string Modbus_WriteSingleCoil
		{
			get { return ResourceManager.GetString("Modbus_WriteSingleCoil", resourceCulture); }
		}

		internal static string Modbus_WriteSingleValue
		{
			get { return ResourceManager.GetString("Modbus_WriteSingleValue", resourceCulture); }
		}

		internal static string Network
		{
			get { return ResourceManager.GetString("Network", resourceCulture); }
		}

		internal static string Read_Bit
		{
			get { return ResourceManager.GetString("Read_Bit", resourceCulture); }
		}

		internal static string Read_DWord
		{
			get { return ResourceManager.GetString("Read_DWord", resourceCulture); }
		}

		internal static string Read_Word
		{
			get { return ResourceManager.GetString("Read_Word", resourceCulture); }
		}

		internal static string RealTimeFormatError
		{
			get { return ResourceManager.GetString("RealTimeFormatError", resourceCulture); }
		}

		internal static string SFCTooltip_Address
		{
			get { return ResourceManager.GetString("SFCTooltip_Address", resourceCulture); }
		}

		internal static string SFCTooltip_Comment
		{
			get { return ResourceManager.GetString("SFCTooltip_Comment", resourceCulture); }
		}

		internal static string SFCTooltip_Error
		{
			get { return ResourceManager.GetString("SFCTooltip_Error", resourceCulture); }
		}

		internal static string SFCTooltip_Symbol
		{
			get { return ResourceManager.GetString("SFCTooltip_Symbol", resourceCulture); }
		}

		internal static string StringFormat_NetCross
		{
			get { return ResourceManager.GetString("StringFormat_NetCross", resourceCulture); }
		}

		internal static string StringFormat_NetIn
		{
			get { return ResourceManager.GetString("StringFormat_NetIn", resourceCulture); }
		}

		internal static string WeekTimeFormatError
		{
			get { return ResourceManager.GetString("WeekTimeFormatError", resourceCulture); }
		}

		internal static string Write_Bit
		{
			get { return ResourceManager.GetString("Write_Bit", resourceCulture); }
		}

		internal static string Write_Bits
		{
			get { return ResourceManager.GetString("Write_Bits", resourceCulture); }
		}

		internal static string Write_DWord
		{
			get { return ResourceManager.GetString("Write_DWord", resourceCulture); }
		}

		internal static string Write_DWords
		{
			get { return ResourceManager.GetString("Write_DWords", resourceCulture); }
		}

		internal static string Write_Word
		{
			get { return ResourceManager.GetString("Write_Word", resourceCulture); }
		}

		internal static string Write_Words
		{
			get { return ResourceManager.GetString("Write_Words", resourceCulture); }
		}
	}
}
