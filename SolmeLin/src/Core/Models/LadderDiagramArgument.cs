/*
 * Represents one named, typed argument of a ladder diagram and keeps it consistent with its owning
 * model. Property setters raise PropertyChanging before each edit and PropertyChanged after it,
 * then tell the grandparent model through InvokeModify. Renaming also makes the name unique among
 * the parent's Args and asks the parent to rewrite references to the old name. Integer mirrors let
 * the type and access be set by position in ValueTypes_S and IOAccessables_S. The argument saves
 * to and loads from XML, a binary stream or a fixed header, and renders C type names, sizes and
 * access expressions for generated code.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SolmeLin.Core.Files;

namespace SolmeLin.Core.Models
{
    public class LadderDiagramArgument : ILadderDiagramArgument, IModel, IDisposable, INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Order matches the indices used by ValueType_I, so index 2 names DWORD.
        /// </summary>
        private static string[] _valuetypes_s
            = new string[] { "BOOL", "WORD", "DWORD", "FLOAT" };

        private bool isdisposed = false;
        private LadderDiagramModel parent = null;
        private int id;
        private string name;
        private string comment;
        private ValueModel.Types valuetype;
        private IOAccessables ioaccessable;
        private ArgumentSpecials special;
        /// <summary>
        /// Byte offset within the output area, used only by ToCCall; none of the Save forms persist
        /// it, nor ID.
        /// </summary>
        private int outputoffset;
        /// <summary>
        /// C expression that ToCCall returns for arguments with no IO access; it stays null until
        /// set or loaded.
        /// </summary>
        private string cvar;

        /// <summary>
        /// Defaults are name NEW, an empty comment, BOOL and no IO access; Special, ID and the
        /// offset keep their zero values.
        /// </summary>
        public LadderDiagramArgument()
        {
            name = "NEW";
            comment = String.Empty;
            valuetype = ValueModel.Types.BOOL;
            ioaccessable = IOAccessables.None;
        }

        public bool IsDisposed { get { return isdisposed; } }

        public void Dispose()
        {
            // Repeat calls do nothing.
            if (isdisposed)
                return;
            isdisposed = true;
            // Cleared through the property before the handlers are dropped, so listeners still get
            // the Parent change events; parent is already null when InvokeProp runs, so no modify
            // notice reaches the old model.
            Parent = null;

            PropertyChanging = null;
            PropertyChanged = null;
        }

        IModel IModel.Parent { get { return parent; } }
        /// <summary>
        /// No view is kept: the getter returns null and the setter discards its value.
        /// </summary>
        SolmeLin.Shell.Models.IViewModel IModel.View
        { get { return null; } set { } }

        public LadderDiagramModel Parent
        {
            get { return parent; }
            set { BeforeProp("Parent"); parent = value; InvokeProp("Parent"); }
        }

        public int ID
        {
            get { return id; }
            set { BeforeProp("ID"); id = value; InvokeProp("ID"); }
        }

        public string Name
        {
            get { return name; }
            set
            {
                BeforeProp("Name");
                String oldname = name;
                name = value;
                //judge same name
                String rname = value;
                // Uniqueness is checked only against the parent's Args, and with no parent the
                // value is kept as given. Suffixes are built from the requested value, so asking
                // for X when X and X_1 exist yields X_2.
                int counter = 0;
                LadderDiagramArgument same = Parent?.Args?.FirstOrDefault(a => a != this && a.Name.Equals(name));
                while (same != null && same != this)
                {
                    name = String.Format("{0}_{1}", rname, ++counter);
                    same = Parent?.Args?.FirstOrDefault(a => a != this && a.Name.Equals(name));
                }
                InvokeProp("Name");
                // Runs after PropertyChanged, so the parent rewrites references from the old name
                // to the final name, which may carry a suffix.
                parent?.ReplaceArgumentName(oldname, name);
            }
        }

        public string Comment
        {
            get { return comment; }
            set { BeforeProp("Comment"); comment = value; InvokeProp("Comment"); }
        }

        public ValueModel.Types ValueType
        {
            get { return valuetype; }
            set {
                // Both the enum and its index mirror are announced, because ValueType_I is derived
                // from the same field.
                BeforeProp("ValueType"); BeforeProp("ValueType_I");
                valuetype = value; InvokeProp("ValueType"); InvokeProp("ValueType_I");
            }
        }

        public IOAccessables IOAccessable
        {
            get { return ioaccessable; }
            set
            {
                BeforeProp("IOAccessable"); BeforeProp("IOAccessable_I");
                ioaccessable = value; InvokeProp("IOAccessable"); InvokeProp("IOAccessable_I");
            }
        }

        public ArgumentSpecials Special
        {
            get { return special; }
            set { BeforeProp("Special"); special = value; InvokeProp("Special"); }
        }

        public int OutputOffset
        {
            get { return outputoffset; }
            // Unlike the other setters, OutputOffset and CVar raise no change events and send no
            // modify notice.
            set { outputoffset = value; }
        }

        public String CVar
        {
            get { return cvar; }
            set { cvar = value; }
        }

        public int ValueType_I
        {
            get
            {
                // Returns the position in ValueTypes_S; any other type, such as one read raw from
                // a binary stream, gives -1.
                switch (valuetype)
                {
                    case ValueModel.Types.BOOL:
                        return 0;
                    case ValueModel.Types.WORD:
                        return 1;
                    case ValueModel.Types.DWORD:
                        return 2;
                    case ValueModel.Types.FLOAT:
                        return 3;
                    default:
                        return -1;
                }
            }
            set
            {
                // Goes through ValueType so the events fire; values outside 0 to 3 are ignored and
                // raise no event.
                switch (value)
                {
                    case 0:
                        ValueType = ValueModel.Types.BOOL;
                        break;
                    case 1:
                        ValueType = ValueModel.Types.WORD;
                        break;
                    case 2:
                        ValueType = ValueModel.Types.DWORD;
                        break;
                    case 3:
                        ValueType = ValueModel.Types.FLOAT;
                        break;
                    default:
                        break;
                }
            }
        }

        public int IOAccessable_I
        {
            get
            {
                // Plain cast both ways, so the integer is the enum's numeric value, and set does
                // no range check.
                return (int)ioaccessable;
            }
            set
            {
                IOAccessable = (IOAccessables)value;
            }
        }

        public String[] ValueTypes_S { get { return _valuetypes_s; } }

        public String[] IOAccessables_S
        {
            get
            {
                // A new array is built from localized resources on every read.
                return new String[]
                {
                    Properties.Resources.IOAccess_ReadOnly,
                    Properties.Resources.IOAccess_WriteOnly,
                    Properties.Resources.IOAccess_ReadWrite,
                    Properties.Resources.IOAccess_None,
                    Properties.Resources.IOAccess_RetentiveInput,
                };
            }
        }

        #region C Support

        public String ToCType()
        {
            // Any special argument is treated as a 16-bit value regardless of ValueType; ToCSize
            // follows the same rule, so its sizes match these types.
            if (special != ArgumentSpecials.None)
                return "int16_t";
            switch (ValueType)
            {
                case ValueModel.Types.BOOL:
                    return "int8_t";
                case ValueModel.Types.WORD:
                    return "int16_t";
                case ValueModel.Types.DWORD:
                    return "int32_t";
                case ValueModel.Types.FLOAT:
                    return "float";
                default:
                    return "int32_t";
            }
        }

        public int ToCSize()
        {
            if (special != ArgumentSpecials.None)
                return 2;
            switch (ValueType)
            {
                case ValueModel.Types.BOOL:
                    return 1;
                case ValueModel.Types.WORD:
                    return 2;
                case ValueModel.Types.DWORD:
                    return 4;
                case ValueModel.Types.FLOAT:
                    return 4;
                default:
                    return 4;
            }
        }

        public String ToCCall(ValueModel vmodel, CALLElement call)
        {
            // Arguments without IO access are referenced through their C variable instead of the
            // output area.
            if (ioaccessable == IOAccessables.None)
                return cvar;
            // For example, a WORD with OutputSize 8 and offset 2 gives
            // "*((int16_t*)(_output-8+2))".
            return String.Format("*(({0}*)(_output-{1}+{2}))", this.ToCType(),
                call.Parent.Called.OutputSize, outputoffset);
        }

        #endregion

        #region IFile Support

        public void Save(XElement xele)
        {
            // Enums are stored by name, which Load(XElement) parses back.
            xele.SetAttributeValue("Name", name);
            xele.SetAttributeValue("Comment", comment);
            xele.SetAttributeValue("ValueType", valuetype);
            xele.SetAttributeValue("IOAccessable", ioaccessable);
            xele.SetAttributeValue("Special", special);
            xele.SetAttributeValue("CVar", cvar);
        }

        public void Load(XElement xele)
        {
            // Like the header form, loading sets the fields directly.
            name = (string)xele.Attribute("Name") ?? name;
            comment = (string)xele.Attribute("Comment") ?? String.Empty;
            Enum.TryParse((string)xele.Attribute("ValueType"), out valuetype);
            Enum.TryParse((string)xele.Attribute("IOAccessable"), out ioaccessable);
            Enum.TryParse((string)xele.Attribute("Special"), out special);
            // A missing CVar attribute leaves cvar null.
            cvar = (string)xele.Attribute("CVar");
        }

        public void Save(BinaryWriter bw)
        {
            // Field order here must match Load(BinaryReader) exactly; each enum is narrowed to one
            // byte.
            bw.Write(name);
            bw.Write(comment);
            bw.Write((byte)valuetype);
            bw.Write((byte)ioaccessable);
            bw.Write((byte)special);
            // A null CVar is written as empty text, so it reads back as an empty string rather
            // than null.
            bw.Write(cvar ?? String.Empty);
        }

        public void Load(BinaryReader br)
        {
            name = br.ReadString();
            comment = br.ReadString();
            valuetype = (ValueModel.Types)br.ReadByte();
            ioaccessable = (IOAccessables)br.ReadByte();
            special = (ArgumentSpecials)br.ReadByte();
            cvar = br.ReadString();
        }

        public void Save(LadderDiagramArgumentHeader header)
        {
            // The header carries only type, access, name and comment; name uses string slot 0 and
            // comment uses slot 1.
            header.bValueType = (byte)valuetype;
            header.bIOAccess = (byte)ioaccessable;
            FileFormat.AllocHeaderString(header, 0, name);
            FileFormat.AllocHeaderString(header, 1, comment);
        }

        public void Load(LadderDiagramArgumentHeader header)
        {
            valuetype = (ValueModel.Types)header.bValueType;
            ioaccessable = (IOAccessables)header.bIOAccess;
            name = FileFormat.GetString(header.spName);
            comment = FileFormat.GetString(header.spComment);
            // DBCD is not among the four types that ValueType_I maps, so it is read as FLOAT.
            if (valuetype == ValueModel.Types.DBCD)
                valuetype = ValueModel.Types.FLOAT;
        }

        #endregion

        #region INotifyPropertyChanged Support

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void BeforeProp(String propname)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propname));
        }

        protected void InvokeProp(String propname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
            // After the listeners run, the model that owns the parent diagram is told this
            // argument changed; this step is skipped while no parent is set.
            parent?.Parent?.InvokeModify(this);
        }

        #endregion
    }
}
