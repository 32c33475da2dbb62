namespace SolmeLin.Shell.Properties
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
					var temp = new global::System.Resources.ResourceManager("SolmeLin.Shell.Properties.Resources", typeof(Resources).Assembly);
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

		internal static string ComboBox_NewFuncBlock
		{
			get { return ResourceManager.GetString("ComboBox_NewFuncBlock", resourceCulture); }
		}

		internal static string DemoCanvas_ElementComment
		{
			get { return ResourceManager.GetString("DemoCanvas_ElementComment", resourceCulture); }
		}

		internal static string DiagramArgument_Header
		{
			get { return ResourceManager.GetString("DiagramArgument_Header", resourceCulture); }
		}

		internal static string EPID_MemoryAttribute_WordsFormat
		{
			get { return ResourceManager.GetString("EPID_MemoryAttribute_WordsFormat", resourceCulture); }
		}

		internal static string FBD_Address
		{
			get { return ResourceManager.GetString("FBD_Address", resourceCulture); }
		}

		internal static string FBD_Comment
		{
			get { return ResourceManager.GetString("FBD_Comment", resourceCulture); }
		}

		internal static string FBD_CurrentValue
		{
			get { return ResourceManager.GetString("FBD_CurrentValue", resourceCulture); }
		}

		internal static string FBD_InputComment
		{
			get { return ResourceManager.GetString("FBD_InputComment", resourceCulture); }
		}

		internal static string FBD_Label
		{
			get { return ResourceManager.GetString("FBD_Label", resourceCulture); }
		}

		internal static string Invalid_Funcblock_Name
		{
			get { return ResourceManager.GetString("Invalid_Funcblock_Name", resourceCulture); }
		}

		internal static string LadderNetwork_Insert_After
		{
			get { return ResourceManager.GetString("LadderNetwork_Insert_After", resourceCulture); }
		}

		internal static string LadderNetwork_Insert_End
		{
			get { return ResourceManager.GetString("LadderNetwork_Insert_End", resourceCulture); }
		}

		internal static string LadderNetwork_Insert_before
		{
			get { return ResourceManager.GetString("LadderNetwork_Insert_before", resourceCulture); }
		}

		internal static string Ladder_Building_Block
		{
			get { return ResourceManager.GetString("Ladder_Building_Block", resourceCulture); }
		}

		internal static string MainWindow_Column_Delete
		{
			get { return ResourceManager.GetString("MainWindow_Column_Delete", resourceCulture); }
		}

		internal static string MainWindow_Column_Insert
		{
			get { return ResourceManager.GetString("MainWindow_Column_Insert", resourceCulture); }
		}

		internal static string MainWindow_Row_Delete
		{
			get { return ResourceManager.GetString("MainWindow_Row_Delete", resourceCulture); }
		}

		internal static string MainWindow_Row_Insert
		{
			get { return ResourceManager.GetString("MainWindow_Row_Insert", resourceCulture); }
		}

		internal static string MessageBox_BranchNoChildren
		{
			get { return ResourceManager.GetString("MessageBox_BranchNoChildren", resourceCulture); }
		}

		internal static string MessageBox_MergeNoChildren
		{
			get { return ResourceManager.GetString("MessageBox_MergeNoChildren", resourceCulture); }
		}

		internal static string MessageBox_SFCColumnOverflow
		{
			get { return ResourceManager.GetString("MessageBox_SFCColumnOverflow", resourceCulture); }
		}

		internal static string MessageBox_SFCIncreasedOrder
		{
			get { return ResourceManager.GetString("MessageBox_SFCIncreasedOrder", resourceCulture); }
		}

		internal static string Message_BranchOverError
		{
			get { return ResourceManager.GetString("Message_BranchOverError", resourceCulture); }
		}

		internal static string Message_ClickHereToUpdate
		{
			get { return ResourceManager.GetString("Message_ClickHereToUpdate", resourceCulture); }
		}

		internal static string Message_EmptyError
		{
			get { return ResourceManager.GetString("Message_EmptyError", resourceCulture); }
		}

		internal static string Message_FusionError
		{
			get { return ResourceManager.GetString("Message_FusionError", resourceCulture); }
		}

		internal static string Message_Input_Empty
		{
			get { return ResourceManager.GetString("Message_Input_Empty", resourceCulture); }
		}

		internal static string Message_Invalid_Function_Name
		{
			get { return ResourceManager.GetString("Message_Invalid_Function_Name", resourceCulture); }
		}

		internal static string Message_Masked
		{
			get { return ResourceManager.GetString("Message_Masked", resourceCulture); }
		}

		internal static string Message_OpenError
		{
			get { return ResourceManager.GetString("Message_OpenError", resourceCulture); }
		}

		internal static string Message_ShortError
		{
			get { return ResourceManager.GetString("Message_ShortError", resourceCulture); }
		}

		internal static string Message_UnknownError
		{
			get { return ResourceManager.GetString("Message_UnknownError", resourceCulture); }
		}

		internal static string Network
		{
			get { return ResourceManager.GetString("Network", resourceCulture); }
		}

		internal static string New_FuncBlock
		{
			get { return ResourceManager.GetString("New_FuncBlock", resourceCulture); }
		}

		internal static string New_Routine
		{
			get { return ResourceManager.GetString("New_Routine", resourceCulture); }
		}

		internal static string Pulse_Params_Setting
		{
			get { return ResourceManager.GetString("Pulse_Params_Setting", resourceCulture); }
		}

		internal static string Pulselize
		{
			get { return ResourceManager.GetString("Pulselize", resourceCulture); }
		}

		internal static string SFCType_CP_Branch
		{
			get { return ResourceManager.GetString("SFCType_CP_Branch", resourceCulture); }
		}

		internal static string SFCType_CP_Merge
		{
			get { return ResourceManager.GetString("SFCType_CP_Merge", resourceCulture); }
		}

		internal static string SFCType_ConditionBranch
		{
			get { return ResourceManager.GetString("SFCType_ConditionBranch", resourceCulture); }
		}

		internal static string SFCType_ConditionMerge
		{
			get { return ResourceManager.GetString("SFCType_ConditionMerge", resourceCulture); }
		}

		internal static string SFCType_Empty
		{
			get { return ResourceManager.GetString("SFCType_Empty", resourceCulture); }
		}

		internal static string SFCType_End
		{
			get { return ResourceManager.GetString("SFCType_End", resourceCulture); }
		}

		internal static string SFCType_Jump
		{
			get { return ResourceManager.GetString("SFCType_Jump", resourceCulture); }
		}

		internal static string SFCType_Line
		{
			get { return ResourceManager.GetString("SFCType_Line", resourceCulture); }
		}

		internal static string SFCType_ParellelBranch
		{
			get { return ResourceManager.GetString("SFCType_ParellelBranch", resourceCulture); }
		}

		internal static string SFCType_ParellelMerge
		{
			get { return ResourceManager.GetString("SFCType_ParellelMerge", resourceCulture); }
		}

		internal static string SFCType_State
		{
			get { return ResourceManager.GetString("SFCType_State", resourceCulture); }
		}

		internal static string SFCType_Transfer
		{
			get { return ResourceManager.GetString("SFCType_Transfer", resourceCulture); }
		}

		internal static string SFC_Copy
		{
			get { return ResourceManager.GetString("SFC_Copy", resourceCulture); }
		}

		internal static string SFC_Cut
		{
			get { return ResourceManager.GetString("SFC_Cut", resourceCulture); }
		}

		internal static string SFC_Delete
		{
			get { return ResourceManager.GetString("SFC_Delete", resourceCulture); }
		}

		internal static string SFC_Paste
		{
			get { return ResourceManager.GetString("SFC_Paste", resourceCulture); }
		}

		internal static string SFC_SelectAll
		{
			get { return ResourceManager.GetString("SFC_SelectAll", resourceCulture); }
		}

		internal static string Same_Name_Funcblock
		{
			get { return ResourceManager.GetString("Same_Name_Funcblock", resourceCulture); }
		}

		internal static string Same_Name_Function
		{
			get { return ResourceManager.GetString("Same_Name_Function", resourceCulture); }
		}

		internal static string Text_NewName_CannotBeEmpty
		{
			get { return ResourceManager.GetString("Text_NewName_CannotBeEmpty", resourceCulture); }
		}
	}
}
