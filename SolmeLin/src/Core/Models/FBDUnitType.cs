/*
 * Builds a fixed catalogue of function-block unit types once, in the static constructor, and
 * exposes it through static fields, lists and a name dictionary. Each FBDUnitType carries an enum
 * value E, a display name, a shape, a mapped LadderUnitModel.Types value PT, a default width and
 * height, and an ordered list of FBDValueFormat items that the constructor fills right after
 * creating the unit. After every unit has been appended to List, two passes over List build
 * TypeOfNames, ListOfEnum, ListOfPT and ListOfPTPreview, so a unit's position in List decides
 * which entry wins when names or PT values repeat. Instance properties prefer the ladder format
 * looked up from PT for Description and Outline, and the Is… predicates classify a unit by its E
 * or its shape alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Instances work as shared singletons: the static constructor creates each catalogue unit
    /// once, and GetType, the lists and TypeOfNames all hand out those same references, so mutating
    /// Items, Description or Outline on one of them changes it for every caller. The public
    /// constructors still allow building further units; an instance built that way is not added to
    /// any of the static collections by this code.
    /// </summary>
    public class FBDUnitType : IFBDUnitType
    {
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// HLINE through XOR already exist, with empty Items, when the body starts adding to them.
        /// HLINE and VLINE use the four-argument constructor, keep DefaultWidth and DefaultHeight
        /// at 1 and never receive any items.
        /// </summary>
        public static readonly FBDUnitType HLINE = new FBDUnitType(Enum_FBDUnitType.HLINE, "HLINE", Enum_FBDUnitShape.WIRE, LadderUnitModel.Types.HLINE);
        /// <summary>
        /// VLINE is the only unit given Enum_FBDUnitShape.VERTICAL_WIRE and HLINE the only one
        /// given WIRE; both map to a non-NULL PT, so each gets its own slot in ListOfPT and
        /// ListOfPTPreview.
        /// </summary>
        public static readonly FBDUnitType VLINE = new FBDUnitType(Enum_FBDUnitType.VLINE, "VLINE", Enum_FBDUnitShape.VERTICAL_WIRE, LadderUnitModel.Types.VLINE);
        /// <summary>
        /// AND, OR and XOR map to LadderUnitModel.Types.NULL, so PTFormat is null for them, they
        /// are skipped when ListOfPT and ListOfPTPreview are filled, and Description falls back to
        /// the stored description, which nothing here sets, giving string.Empty. Their 1 x 2
        /// default size comes from the six-argument constructor.
        /// </summary>
        public static readonly FBDUnitType AND = new FBDUnitType(Enum_FBDUnitType.AND, "AND", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NULL, 1, 2);
        public static readonly FBDUnitType OR = new FBDUnitType(Enum_FBDUnitType.OR, "OR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NULL, 1, 2);
        /// <summary>
        /// XOR, like AND and OR, counts as IsBranchInputBase, which checks E rather than the name,
        /// so editing the name string here does not change how the unit is classified.
        /// </summary>
        public static readonly FBDUnitType XOR = new FBDUnitType(Enum_FBDUnitType.XOR, "XOR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NULL, 1, 2);
        /// <summary>
        /// OUT through IMME have no initializer; C# lets a static readonly field be assigned inside
        /// the static constructor, which is where each is set as its unit is built. Code running
        /// inside the static constructor sees them as null until their assignment line, while
        /// outside callers normally see them set because the runtime completes the static
        /// constructor before other access to the class.
        /// </summary>
        public static readonly FBDUnitType OUT;
        /// <summary>
        /// MEP and MEF are set to 1 x 1 units, each with one INPUT item followed by one OUTPUT
        /// item.
        /// </summary>
        public static readonly FBDUnitType MEP;
        public static readonly FBDUnitType MEF;
        /// <summary>
        /// LD ends up referring to the unit built with Enum_FBDUnitType.IMME_LD and name "LD" (PT
        /// NULL), not to the unit with Enum_FBDUnitType.LD; the unit with PT LD is reached through
        /// GetType(Enum_FBDUnitType.LD) or ListOfPT at (int)LadderUnitModel.Types.LD.
        /// </summary>
        public static readonly FBDUnitType LD;
        /// <summary>
        /// INV is assigned to the unit with E INV and PT INV, holding one input and one output
        /// item, so it also appears in both PT lists at index (int)LadderUnitModel.Types.INV.
        /// </summary>
        public static readonly FBDUnitType INV;
        /// <summary>
        /// IMME has PT NULL, so unlike OUT, MEP, MEF and INV it has no slot in ListOfPT or
        /// ListOfPTPreview; it stays reachable through GetType and through TypeOfNames["IMME"], a
        /// name no other unit uses.
        /// </summary>
        public static readonly FBDUnitType IMME;
        // Lists
        public static readonly List<FBDUnitType> List = new List<FBDUnitType>();
        /// <summary>
        /// ListOfEnum is indexed by (int)E and padded with null, so a slot is null for any enum
        /// value that no registered unit uses. List, declared just above, holds every registered
        /// unit in registration order, and that order drives all derived collections. All four
        /// lists are readonly only as references; their contents stay mutable by any caller.
        /// </summary>
        public static readonly List<FBDUnitType> ListOfEnum = new List<FBDUnitType>();
        /// <summary>
        /// ListOfPT is indexed by (int)PT and filled in List order, so when two units share a PT
        /// the later-registered one wins; example: LDWEQ and INVW_EQ both have PT LDWEQ, and
        /// INVW_EQ, registered later, ends up in ListOfPT[(int)LadderUnitModel.Types.LDWEQ].
        /// </summary>
        public static readonly List<FBDUnitType> ListOfPT = new List<FBDUnitType>();
        /// <summary>
        /// ListOfPTPreview is filled by walking List backwards, so for a shared PT the
        /// earliest-registered unit wins; with the same example,
        /// ListOfPTPreview[(int)LadderUnitModel.Types.LDWEQ] holds LDWEQ rather than INVW_EQ. Slots
        /// for PT values no unit uses stay null in both PT lists.
        /// </summary>
        public static readonly List<FBDUnitType> ListOfPTPreview = new List<FBDUnitType>();
        // Name -> Type
        public static readonly Dictionary<string, FBDUnitType> TypeOfNames = new Dictionary<string, FBDUnitType>();
        /// <summary>
        /// Runs once, before the class is first used. Each unit must have its Items filled and be
        /// appended to List before the two final loops, because those loops derive every lookup
        /// from List; a unit appended after them would be missing from TypeOfNames, ListOfEnum and
        /// both PT lists. TypeOfNames, declared just above, ends up mapping each distinct Name to
        /// the last unit in List that carries it.
        /// </summary>
        static FBDUnitType()
        {
            // And
            AND.Items.Add(new FBDValueFormat(AND, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            // Each AND item passes AND itself as first argument, with a second argument counting
            // 0, 1, 2 in the order added. The second INPUT item differs from the first in its
            // fifth and last arguments (1 and 1 instead of 0 and 0), and the OUTPUT item repeats
            // the first INPUT item's trailing values.
            AND.Items.Add(new FBDValueFormat(AND, 1, string.Empty, Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 1));
            AND.Items.Add(new FBDValueFormat(AND, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            // OR
            OR.Items.Add(new FBDValueFormat(OR, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            // OR receives exactly the same item layout as AND, only the owning unit differs, so
            // the three branch-input units have identical item counts and argument values.
            OR.Items.Add(new FBDValueFormat(OR, 1, string.Empty, Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 1));
            OR.Items.Add(new FBDValueFormat(OR, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            // XOR
            XOR.Items.Add(new FBDValueFormat(XOR, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            // XOR completes the trio with the same three-item layout; each unit owns its own Items
            // list, so changing one of these three layouts leaves the other two untouched.
            XOR.Items.Add(new FBDValueFormat(XOR, 1, string.Empty, Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 1));
            XOR.Items.Add(new FBDValueFormat(XOR, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));

            // a is a reused scratch reference: each block below creates a unit into it, fills its
            // Items, optionally stores it in a static field, then appends it to List. Only the
            // List entry, and any static field, keeps a unit reachable once the next block
            // reassigns a.
            FBDUnitType a = null;

            // Line
            List.Add(HLINE);
            // Registration order matters beyond display: the final loops let later units override
            // earlier ones in TypeOfNames and ListOfPT, while earlier ones win in ListOfPTPreview.
            // HLINE and VLINE go first, then AND, OR and XOR.
            List.Add(VLINE);

            // And
            List.Add(AND);

            // Or
            List.Add(OR);

            // Xor
            List.Add(XOR);

            // Load
            a = new FBDUnitType(Enum_FBDUnitType.LD, "LD", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LD, 1, 2); 
            // The Load unit and its five variants below share one three-item layout: a BOOLEAN
            // item, a CALLABLE item, then an INPUT item whose sixth, seventh and eighth arguments
            // are true, 0, false, where the BOOLEAN and CALLABLE items have false, -1, true. Their
            // shape is INPUT and none is listed in IsOutput, so IsInput returns true for all six.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            // This unit has the name "LD" but is later shadowed in TypeOfNames by IMME_LD, which
            // reuses that name; GetType(Enum_FBDUnitType.LD) and either PT list at
            // (int)LadderUnitModel.Types.LD still return it.
            List.Add(a);

            // Load Inverse
            a = new FBDUnitType(Enum_FBDUnitType.LDI, "LDI", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDI, 1, 2);
            // LDI maps to its own PT LDI, which no other registered unit uses, so ListOfPT and
            // ListOfPTPreview both return this same instance at that index.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            List.Add(a);

            // Load Immediate
            a = new FBDUnitType(Enum_FBDUnitType.LDIM, "LDIM", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDIM, 1, 2);
            // LDIM is laid out like LD, but the items are built anew for each unit, so every unit
            // owns separate FBDValueFormat objects whose first argument points back to that unit.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            List.Add(a);

            // Load Inverse Immediate
            a = new FBDUnitType(Enum_FBDUnitType.LDIIM, "LDIIM", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDIIM, 1, 2);
            // The name "LDIIM" is unique in the catalogue, so TypeOfNames["LDIIM"] returns this
            // unit directly.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            List.Add(a);

            // Load Positive
            a = new FBDUnitType(Enum_FBDUnitType.LDP, "LDP", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDP, 1, 2);
            // Every unit in this load group passes 1, 2 to the constructor, so DefaultWidth is 1
            // and DefaultHeight is 2, not the 1 x 1 of the four-argument constructor.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            List.Add(a);

            // Load Negative
            a = new FBDUnitType(Enum_FBDUnitType.LDF, "LDF", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDF, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            List.Add(a);

            // Inverse
            a = new FBDUnitType(Enum_FBDUnitType.INV, "INV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.INV, 1, 1);
            // INV, MEP, MEF, IMME and IMME_LD share a two-item layout, INPUT then OUTPUT, both
            // with the same trailing arguments as AND's first input, and they are exactly the
            // units IsRoutedBase accepts.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            // Storing into the static field before or after List.Add makes no difference, since
            // both hold the same reference.
            INV = a;
            List.Add(a);

            // MEP maps to PT MEP, so it fills that index of both PT lists; IsRoutedBase recognises
            // it by E, not by name.
            a = new FBDUnitType(Enum_FBDUnitType.MEP, "MEP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MEP, 1, 1);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            MEP = a;
            List.Add(a);

            // MEF mirrors MEP item for item; only E, name and PT differ.
            a = new FBDUnitType(Enum_FBDUnitType.MEF, "MEF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MEF, 1, 1);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            MEF = a;
            List.Add(a);

            // Immediate
            a = new FBDUnitType(Enum_FBDUnitType.IMME, "IMME", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NULL, 1, 1);
            // IMME has no ladder mapping (PT NULL), so Description reads string.Empty and Outline
            // reads LadderUnitModel.Outlines.NULL unless a caller sets them.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            IMME = a;
            List.Add(a);

            // IMME LD
            a = new FBDUnitType(Enum_FBDUnitType.IMME_LD, "LD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NULL, 1, 1);
            // IMME_LD uses the name "LD" with PLAIN shape, so IsInput is false for it even though
            // the Load unit with the same name is an input; being registered after that unit, it
            // is what TypeOfNames["LD"] resolves to. Its PT NULL keeps it out of both PT lists,
            // leaving ListOfPT at LD to the Load unit.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            // This assignment is why the static field LD holds the IMME_LD unit rather than the
            // Load unit.
            LD = a;
            List.Add(a);

            // Out
            a = new FBDUnitType(Enum_FBDUnitType.OUT, "OUT", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.OUT, 1, 2);
            // OUT shares the load units' BOOLEAN and CALLABLE items, but its third item is an
            // OUTPUT with the same trailing arguments the load units give their INPUT item. It has
            // INPUT shape but is listed in IsOutput, so IsInput reports false.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            // OUT is the only unit of the OUT/SET/RST group kept in a static field; the others are
            // reached through GetType, TypeOfNames or ListOfPT.
            OUT = a;
            List.Add(a);
            
            // Out Immediate
            a = new FBDUnitType(Enum_FBDUnitType.OUTIM, "OUTIM", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.OUTIM, 1, 2);
            // OUTIM copies OUT's three items and 1 x 2 size under its own E, name and PT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            List.Add(a);
            
            // Set
            a = new FBDUnitType(Enum_FBDUnitType.SET, "SET", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.SET, 1, 3);
            // SET, SETIM, RST and RSTIM use a 1 x 3 default size and add a fourth, INPUT item
            // after the OUTPUT one; that item's seventh and last arguments are 1 and 2, where the
            // OUTPUT item has 0 and 0.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Set Immediate
            a = new FBDUnitType(Enum_FBDUnitType.SETIM, "SETIM", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.SETIM, 1, 3);
            // Each of these four blocks builds its own copies of the same four items; nothing
            // shares the definition, so editing one block leaves the other three as they were.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Reset
            a = new FBDUnitType(Enum_FBDUnitType.RST, "RST", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.RST, 1, 3);
            // RST maps to PT RST, which no other unit uses, so both PT lists hold this instance
            // there.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Reset Immediate
            a = new FBDUnitType(Enum_FBDUnitType.RSTIM, "RSTIM", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.RSTIM, 1, 3);
            // RSTIM closes the six units that IsOutput names; all six are built with INPUT shape.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Alternate
            a = new FBDUnitType(Enum_FBDUnitType.ALT, "ALT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ALT, 1, 3);
            // ALT has PLAIN shape and three items at 1 x 3; its OUTPUT item ends in 2 where OUT's
            // third item ends in 0, the only difference between those two items' trailing
            // arguments.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 2));
            List.Add(a);

            // Word Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDWEQ, "W=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWEQ, 1, 3);
            // The eighteen compare units from here on (word, dword and float names, six relations
            // each) share one four-item layout: BOOLEAN, CALLABLE, then two INPUT items whose
            // fifth arguments are 1 and 2, seventh 0 and 1, and last 0 and 2. They have INPUT
            // shape and are not outputs, so IsInput is true for each.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Word Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDWNE, "W<>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWNE, 1, 3);
            // The name "W<>" is reused by INVW_NE registered later, so TypeOfNames["W<>"] returns
            // INVW_NE, not this unit; this one is found by E or through ListOfPTPreview at
            // (int)LadderUnitModel.Types.LDWNE.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Word Greater
            a = new FBDUnitType(Enum_FBDUnitType.LDWG, "W>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWG, 1, 3);
            // ListOfPT at (int)LadderUnitModel.Types.LDWG ends up holding INVW_G, because that
            // unit is registered later with the same PT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Word Less
            a = new FBDUnitType(Enum_FBDUnitType.LDWL, "W<", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWL, 1, 3);
            // LDWL passes 1, 3 to the constructor, one row taller than the load units, matching
            // its one extra INPUT item.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Word Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDWGE, "W>=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWGE, 1, 3);
            // LDWGE's slot in ListOfPT is likewise taken over by INVW_GE, while
            // GetType(Enum_FBDUnitType.LDWGE) still returns this unit.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Word Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDWLE, "W<=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDWLE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDDEQ, "D=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDEQ, 1, 3);
            // The dword compares repeat the word compares' layout exactly; their names start with
            // "D", and each again shares its name and PT with an INVD_ unit registered further
            // down.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDDNE, "D<>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDNE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Greater
            a = new FBDUnitType(Enum_FBDUnitType.LDDG, "D>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDG, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Less
            a = new FBDUnitType(Enum_FBDUnitType.LDDL, "D<", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDL, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDDGE, "D>=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDGE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Dword Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDDLE, "D<=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDDLE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDFEQ, "F=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFEQ, 1, 3);
            // IsCompareBase does not cover these eighteen INPUT-shape compare units; it accepts
            // only their INV-prefixed counterparts below.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDFNE, "F<>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFNE, 1, 3);
            // TypeOfNames["F<>"] resolves to INVF_NE, which is registered later with the same
            // name.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Greater
            a = new FBDUnitType(Enum_FBDUnitType.LDFG, "F>", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFG, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Less
            a = new FBDUnitType(Enum_FBDUnitType.LDFL, "F<", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFL, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDFGE, "F>=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFGE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Float Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.LDFLE, "F<=", Enum_FBDUnitShape.INPUT, LadderUnitModel.Types.LDFLE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 2));
            List.Add(a);

            // Inverse Word Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVW_EQ, "W=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWEQ, 1, 2);
            // The INV-prefixed compare units are the ones IsCompareBase accepts. They reuse the
            // name and PT of the matching compare unit above, but have PLAIN shape, a 1 x 2
            // default size and three items with no BOOLEAN or CALLABLE entry: an OUTPUT first,
            // then two INPUT items. Coming later in List, they win TypeOfNames and ListOfPT for
            // the shared name and PT, while ListOfPTPreview keeps the earlier compare unit.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            // IsNameVisible is set through an object initializer, which runs after the
            // FBDValueFormat constructor returns and before Add, so the item enters Items already
            // configured. Both INPUT items of every INV-prefixed compare unit get it; the OUTPUT
            // item does not.
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            // The second INPUT item differs from the first in its fifth, seventh and last
            // arguments, 1, 1, 1 against 0, 0, 0.
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Word Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVW_NE, "W<>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWNE, 1, 2);
            // This is the unit TypeOfNames["W<>"] resolves to.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Word Greater
            a = new FBDUnitType(Enum_FBDUnitType.INVW_G, "W>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWG, 1, 2);
            // INVW_G takes ListOfPT at (int)LadderUnitModel.Types.LDWG from LDWG.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Word Less
            a = new FBDUnitType(Enum_FBDUnitType.INVW_L, "W<", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWL, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Word Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVW_GE, "W>=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWGE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Word Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVW_LE, "W<=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDWLE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVD_EQ, "D=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDEQ, 1, 2);
            // The dword variants follow the same three-item layout; because ListOfPT is filled
            // forward, ListOfPT at (int)LadderUnitModel.Types.LDDEQ returns this INVD_EQ unit,
            // while GetType(Enum_FBDUnitType.LDDEQ) still returns the INPUT-shape compare.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVD_NE, "D<>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDNE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Greater
            a = new FBDUnitType(Enum_FBDUnitType.INVD_G, "D>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDG, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Less
            a = new FBDUnitType(Enum_FBDUnitType.INVD_L, "D<", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDL, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVD_GE, "D>=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDGE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Dword Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVD_LE, "D<=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDDLE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVF_EQ, "F=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFEQ, 1, 2);
            // The float variants complete the eighteen values that IsCompareBase lists one by one;
            // a new compare variant added here is classified by IsCompareBase only if a matching
            // clause is added there as well.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Not Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVF_NE, "F<>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFNE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Greater
            a = new FBDUnitType(Enum_FBDUnitType.INVF_G, "F>", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFG, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Less
            a = new FBDUnitType(Enum_FBDUnitType.INVF_L, "F<", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFL, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Greater Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVF_GE, "F>=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFGE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Inverse Float Less Equal
            a = new FBDUnitType(Enum_FBDUnitType.INVF_LE, "F<=", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LDFLE, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.OUTPUT, 0, false, -1, true, 0, 0));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 1) { IsNameVisible = false });
            List.Add(a);

            // Word To Dword
            a = new FBDUnitType(Enum_FBDUnitType.WTOD, "WTOD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.WTOD, 1, 3);
            // WTOD through GBIND, plus INVW and INVD, share a four-item layout at 1 x 3: BOOLEAN,
            // CALLABLE, an INPUT item and an OUTPUT item, both ending in 2, with seventh arguments
            // 0 and 1.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Dword To Word
            a = new FBDUnitType(Enum_FBDUnitType.DTOW, "DTOW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DTOW, 1, 3);
            // DTOW mirrors WTOD's items; only E, name and PT change.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Word to Float
            a = new FBDUnitType(Enum_FBDUnitType.WTOF, "WTOF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.WTOF, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Dword to Float
            a = new FBDUnitType(Enum_FBDUnitType.DTOF, "DTOF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DTOF, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Float to Word
            a = new FBDUnitType(Enum_FBDUnitType.FTOW, "FTOW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FTOW, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Round
            a = new FBDUnitType(Enum_FBDUnitType.ROUND, "ROUND", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ROUND, 1, 3);
            // ROUND and TRUNC use the same layout as the conversions before them; each maps to a
            // PT of the same name, so no other unit competes for their PT slots.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // Trunc
            a = new FBDUnitType(Enum_FBDUnitType.TRUNC, "TRUNC", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TRUNC, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // BIN and BCD also have unique names and PT values, so where they sit in List has no
            // effect on any lookup.
            a = new FBDUnitType(Enum_FBDUnitType.BIN, "BIN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.BIN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            a = new FBDUnitType(Enum_FBDUnitType.BCD, "BCD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.BCD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            a = new FBDUnitType(Enum_FBDUnitType.GRY, "GRY", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.GRY, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            a = new FBDUnitType(Enum_FBDUnitType.GRYD, "GRYD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.GRYD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // GBIN and GBIND use that same layout, each mapped to a PT of its own name.
            a = new FBDUnitType(Enum_FBDUnitType.GBIN, "GBIN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.GBIN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 52
            a = new FBDUnitType(Enum_FBDUnitType.GBIND, "GBIND", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.GBIND, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 53
            a = new FBDUnitType(Enum_FBDUnitType.INVW, "INVW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.INVW, 1, 3);
            // INVW (E INVW, PT INVW) is separate from the INVW_ compare units: it has the
            // four-item conversion layout, not the three-item compare layout, and IsCompareBase
            // does not accept it.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 54
            a = new FBDUnitType(Enum_FBDUnitType.INVD, "INVD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.INVD, 1, 3);
            // INVD, like INVW, is a conversion-layout unit and not part of IsCompareBase.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // 55
            a = new FBDUnitType(Enum_FBDUnitType.ANDW, "ANDW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ANDW, 1, 4);
            // The two-operand units from ANDW on use 1 x 4 and five items: BOOLEAN, CALLABLE, two
            // INPUT items and a trailing OUTPUT, with fifth arguments 1, 2, 1, seventh 0, 1, 2 and
            // last 2, 3, 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 56
            a = new FBDUnitType(Enum_FBDUnitType.ANDD, "ANDD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ANDD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 57
            a = new FBDUnitType(Enum_FBDUnitType.ORW, "ORW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ORW, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 58
            a = new FBDUnitType(Enum_FBDUnitType.ORD, "ORD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ORD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 59
            a = new FBDUnitType(Enum_FBDUnitType.XORW, "XORW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.XORW, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 60
            a = new FBDUnitType(Enum_FBDUnitType.XORD, "XORD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.XORD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 61
            a = new FBDUnitType(Enum_FBDUnitType.MOV, "MOV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MOV, 1, 3);
            // MOV, MOVD and MOVF drop back to the four-item, 1 x 3 conversion layout: one INPUT
            // and one OUTPUT after BOOLEAN and CALLABLE.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 62
            a = new FBDUnitType(Enum_FBDUnitType.MOVD, "MOVD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MOVD, 1, 3);
            // MOVD copies MOV's layout; MOVF below does the same.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 63
            a = new FBDUnitType(Enum_FBDUnitType.MOVF, "MOVF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MOVF, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 64
            a = new FBDUnitType(Enum_FBDUnitType.MVBLK, "MVBLK", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MVBLK, 1, 4);
            // MVBLK and MVDBLK use five items at 1 x 4 like ANDW, but the OUTPUT comes fourth and
            // the second INPUT last, so Items position 3 is an OUTPUT here but an INPUT for ANDW
            // and the arithmetic units.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 65
            a = new FBDUnitType(Enum_FBDUnitType.MVDBLK, "MVDBLK", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MVDBLK, 1, 4);
            // MVDBLK repeats MVBLK's reordered five items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 66
            a = new FBDUnitType(Enum_FBDUnitType.ADD, "ADD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ADD, 1, 4);
            // ADD through DIVF, in plain, D- and F-suffixed forms, repeat the ANDW five-item
            // layout exactly.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 67
            a = new FBDUnitType(Enum_FBDUnitType.ADDD, "ADDD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ADDD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 68
            a = new FBDUnitType(Enum_FBDUnitType.ADDF, "ADDF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ADDF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 69
            a = new FBDUnitType(Enum_FBDUnitType.SUB, "SUB", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SUB, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 70
            a = new FBDUnitType(Enum_FBDUnitType.SUBD, "SUBD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SUBD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 71
            a = new FBDUnitType(Enum_FBDUnitType.SUBF, "SUBF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SUBF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 72
            a = new FBDUnitType(Enum_FBDUnitType.MUL, "MUL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MUL, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 73
            a = new FBDUnitType(Enum_FBDUnitType.MULD, "MULD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MULD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 74
            a = new FBDUnitType(Enum_FBDUnitType.MULF, "MULF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MULF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 75
            a = new FBDUnitType(Enum_FBDUnitType.DIV, "DIV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DIV, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 76
            a = new FBDUnitType(Enum_FBDUnitType.DIVD, "DIVD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DIVD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 77
            a = new FBDUnitType(Enum_FBDUnitType.DIVF, "DIVF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DIVF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);

            // Inc
            a = new FBDUnitType(Enum_FBDUnitType.INC, "INC", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.INC, 1, 3);
            // INC, INCD, DEC and DECD use the four-item conversion layout at 1 x 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // Inc Double
            a = new FBDUnitType(Enum_FBDUnitType.INCD, "INCD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.INCD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // Dec
            a = new FBDUnitType(Enum_FBDUnitType.DEC, "DEC", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DEC, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // Dec Double
            a = new FBDUnitType(Enum_FBDUnitType.DECD, "DECD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DECD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // 78
            a = new FBDUnitType(Enum_FBDUnitType.TON, "TON", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TON, 1, 4);
            // TON, TONR and TOF have a 1 x 4 default size but only four items, two INPUT items
            // after BOOLEAN and CALLABLE and no OUTPUT item; the INPUT items end in 2 and 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            List.Add(a);

            // 80
            a = new FBDUnitType(Enum_FBDUnitType.TONR, "TONR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TONR, 1, 4);
            // TONR is registered between TON and TOF; each of the three has a unique name and PT,
            // so their relative order affects only the order of List.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            List.Add(a);
            // 79
            a = new FBDUnitType(Enum_FBDUnitType.TOF, "TOF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TOF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            List.Add(a);
            // 81
            a = new FBDUnitType(Enum_FBDUnitType.CTU, "CTU", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CTU, 1, 5);
            // The counters CTU, CTD and CTUD use 1 x 5 and five items; their third item is an
            // INPUT whose sixth to eighth arguments are false, -1, true, the same as the BOOLEAN
            // and CALLABLE items, and it is followed by three further INPUT items ending in 3 and
            // 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 0, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 1, false, 0, 4));
            List.Add(a);
            // 82
            a = new FBDUnitType(Enum_FBDUnitType.CTD, "CTD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CTD, 1, 5);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            // CTD and CTUD give that third item the name "R", the only non-empty name passed to
            // any FBDValueFormat in this catalogue; CTU passes string.Empty there.
            a.Items.Add(new FBDValueFormat(a, 2, "R", Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 0, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 1, false, 0, 4));
            List.Add(a);
            // 83
            a = new FBDUnitType(Enum_FBDUnitType.CTUD, "CTUD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CTUD, 1, 5);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, "R", Enum_FBDValueIO.INPUT, 1, false, -1, true, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 0, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 1, false, 0, 4));
            List.Add(a);
            // 84
            a = new FBDUnitType(Enum_FBDUnitType.FOR, "FOR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FOR, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            // FOR's single INPUT item is the first in the catalogue with IsCultural set; like
            // IsNameVisible, it is applied by an object initializer before the item is added.
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            List.Add(a);
            // 85
            a = new FBDUnitType(Enum_FBDUnitType.NEXT, "NEXT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NEXT, 1, 1);
            // NEXT gets no items at all and a 1 x 1 size; IsLabel treats it as a label unit
            // together with LBL, STL and STLE.
            List.Add(a);

            // 86
            a = new FBDUnitType(Enum_FBDUnitType.JMP, "JMP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.JMP, 1, 3);
            // JMP has only two items, BOOLEAN then an INPUT with no CALLABLE item, so its INPUT
            // item sits at position 1 in Items rather than 2, although its default height is 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 87
            a = new FBDUnitType(Enum_FBDUnitType.LBL, "LBL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LBL, 1, 1);
            // LBL and STL each have one INPUT item with its name hidden and no BOOLEAN or CALLABLE
            // item, at 1 x 1.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            List.Add(a);
            // 88
            a = new FBDUnitType(Enum_FBDUnitType.STL, "STL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.STL, 1, 1);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.INPUT, 0, true, 0, false, 0, 0) { IsNameVisible = false });
            List.Add(a);
            // 89
            a = new FBDUnitType(Enum_FBDUnitType.STLE, "STLE", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.STLE, 1, 1);
            // STLE, like NEXT, keeps an empty Items list.
            List.Add(a);
            // 90
            a = new FBDUnitType(Enum_FBDUnitType.ST, "ST", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ST, 1, 3);
            // ST has three items ending in an OUTPUT item, the same argument values and 1 x 3 size
            // as ALT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 91
            a = new FBDUnitType(Enum_FBDUnitType.WDT, "WDT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.WDT, 1, 2);
            // WDT has only BOOLEAN and CALLABLE items at 1 x 2, like CALL, CALLM and the POLYLINE,
            // LINE and ARC units further down.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 92
            a = new FBDUnitType(Enum_FBDUnitType.SHL, "SHL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SHL, 1, 4);
            // The shift and rotate units SHL through RCRD reuse the five-item ANDW layout at 1 x
            // 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 93
            a = new FBDUnitType(Enum_FBDUnitType.SHLD, "SHLD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SHLD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 94
            a = new FBDUnitType(Enum_FBDUnitType.SHR, "SHR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SHR, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 95
            a = new FBDUnitType(Enum_FBDUnitType.SHRD, "SHRD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SHRD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 96
            a = new FBDUnitType(Enum_FBDUnitType.ROL, "ROL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ROL, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 97
            a = new FBDUnitType(Enum_FBDUnitType.ROLD, "ROLD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ROLD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 98
            a = new FBDUnitType(Enum_FBDUnitType.ROR, "ROR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ROR, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 99
            a = new FBDUnitType(Enum_FBDUnitType.RORD, "RORD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RORD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 100
            a = new FBDUnitType(Enum_FBDUnitType.RCL, "RCL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RCL, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 101
            a = new FBDUnitType(Enum_FBDUnitType.RCLD, "RCLD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RCLD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 102
            a = new FBDUnitType(Enum_FBDUnitType.RCR, "RCR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RCR, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 103
            a = new FBDUnitType(Enum_FBDUnitType.RCRD, "RCRD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RCRD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 104
            a = new FBDUnitType(Enum_FBDUnitType.ATCH, "ATCH", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ATCH, 1, 4);
            // ATCH has two INPUT items and no OUTPUT, with the same argument values and 1 x 4 size
            // as TON.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            List.Add(a);
            // 105
            a = new FBDUnitType(Enum_FBDUnitType.DTCH, "DTCH", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DTCH, 1, 3);
            // DTCH keeps only the first of those INPUT items, at 1 x 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 106
            a = new FBDUnitType(Enum_FBDUnitType.EI, "EI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.EI, 1, 3);
            // EI and DI have only BOOLEAN and CALLABLE items although their default height is 3,
            // one more than two-item units such as WDT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 107
            a = new FBDUnitType(Enum_FBDUnitType.DI, "DI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DI, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 108
            a = new FBDUnitType(Enum_FBDUnitType.TRD, "TRD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TRD, 1, 3);
            // TRD ends in a single OUTPUT item, and TWR below ends in a single INPUT item with
            // otherwise identical arguments.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 109
            a = new FBDUnitType(Enum_FBDUnitType.TWR, "TWR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TWR, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 110
            a = new FBDUnitType(Enum_FBDUnitType.MBUS, "MBUS", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MBUS, 2, 4);
            // MBUS is the first unit with default width 2, and every item after BOOLEAN and
            // CALLABLE has IsCultural set. Its six items continue with two INPUT then two OUTPUT
            // items whose last arguments run 2, 3, 2, 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 3, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 111
            a = new FBDUnitType(Enum_FBDUnitType.RECV, "RECV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.REV, 2, 4);
            // RECV maps to LadderUnitModel.Types.REV, whose name differs from the unit's own, so
            // lookups by PT use REV while lookups by name or enum use RECV.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 112
            a = new FBDUnitType(Enum_FBDUnitType.SEND, "SEND", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SEND, 2, 4);
            // SEND has three INPUT items and no OUTPUT, with fifth arguments 1, 2, 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 113
            a = new FBDUnitType(Enum_FBDUnitType.PLSF, "PLSF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DPLSF, 2, 4);
            // PLSF maps to PT DPLSF, and PWM, PLSY, PLSR and PLSA below likewise map to D-prefixed
            // PT values (PLSR to DPLSRD), so GetType by E and ListOfPT by PT use different
            // identifiers for the same unit.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 114
            a = new FBDUnitType(Enum_FBDUnitType.PWM, "PWM", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DPWM, 2, 4);
            // PWM has two INPUT items and one OUTPUT in the ANDW order and values, all three with
            // IsCultural.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 115
            a = new FBDUnitType(Enum_FBDUnitType.PLSY, "PLSY", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DPLSY, 2, 4);
            // PLSY repeats PWM's layout exactly.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 116
            a = new FBDUnitType(Enum_FBDUnitType.PLSR, "PLSR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DPLSRD, 2, 4);
            // PLSR uses the MBUS layout of two INPUT and two OUTPUT items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 3, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 117
            a = new FBDUnitType(Enum_FBDUnitType.EPLSR, "EPLSR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.EPLSR, 2, 4);
            // EPLSR maps to PT EPLSR with no D prefix; after BOOLEAN and CALLABLE it has one INPUT
            // and two OUTPUT items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 118
            a = new FBDUnitType(Enum_FBDUnitType.PLSA, "PLSA", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DPLSA, 2, 4);
            // PLSA again uses the MBUS layout.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 3, false, 0, 3) { IsCultural = true });
            List.Add(a);

            // 120
            a = new FBDUnitType(Enum_FBDUnitType.PLSSTOP, "PLSSTOP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.PLSSTOP, 2, 4);
            // PLSSTOP puts its OUTPUT item first, ending in 3, followed by two INPUT items ending
            // in 2 and 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 119
            a = new FBDUnitType(Enum_FBDUnitType.PLSNEXT, "PLSNEXT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.PLSNEXT, 1, 3);
            // PLSNEXT is width 1, unlike the other pulse units, with a single OUTPUT item.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            List.Add(a);

            // 121
            a = new FBDUnitType(Enum_FBDUnitType.ZRN, "ZRN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DZRND, 2, 7);
            // ZRN, mapped to PT DZRND, has the largest default height here, 7, and nine items:
            // five INPUT items with fifth arguments 1 to 5 and last 2 to 6, then two OUTPUT items
            // ending in 5 and 6.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 3, false, 0, 5) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 6, string.Empty, Enum_FBDValueIO.INPUT, 5, true, 4, false, 0, 6) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 7, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 5, false, 0, 5) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 8, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 6, false, 0, 6) { IsCultural = true });
            List.Add(a);
            // 122
            a = new FBDUnitType(Enum_FBDUnitType.PTO, "PTO", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.PTO, 2, 4);
            // PTO has the EPLSR layout, one INPUT then two OUTPUT items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);
            // 123
            a = new FBDUnitType(Enum_FBDUnitType.DRVI, "DRVI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DDRVI, 2, 6);
            // DRVI (PT DDRVI) and DRVA (PT DDRVA) share an eight-item layout at 2 x 6: four INPUT
            // items, then two OUTPUT items whose last arguments, 4 and 5, repeat those of the
            // third and fourth INPUT items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 3, false, 0, 5) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 6, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 4, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 7, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 5, false, 0, 5) { IsCultural = true });
            List.Add(a);
            // 124
            a = new FBDUnitType(Enum_FBDUnitType.DRVA, "DRVA", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DDRVA, 2, 6);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 3, false, 0, 5) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 6, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 4, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 7, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 5, false, 0, 5) { IsCultural = true });
            List.Add(a);

            // Table
            a = new FBDUnitType(Enum_FBDUnitType.TBL, "TBL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TBL, 2, 4);
            // TBL is laid out like PTO and EPLSR, at 2 x 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);

            // 127
            a = new FBDUnitType(Enum_FBDUnitType.POLYLINEI, "POLYLINEI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.POLYLINEI, 1, 2);
            // POLYLINEI is registered before POLYLINEF, and LINEI and ARCI before their F
            // counterparts; each has a distinct name and PT, so this order affects only List.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);

            // 126
            a = new FBDUnitType(Enum_FBDUnitType.POLYLINEF, "POLYLINEF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.POLYLINEF, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 129
            a = new FBDUnitType(Enum_FBDUnitType.LINEI, "LINEI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LINEI, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 128
            a = new FBDUnitType(Enum_FBDUnitType.LINEF, "LINEF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LINEF, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 131
            a = new FBDUnitType(Enum_FBDUnitType.ARCI, "ARCI", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ARCI, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 130
            a = new FBDUnitType(Enum_FBDUnitType.ARCF, "ARCF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ARCF, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);

            // 132
            a = new FBDUnitType(Enum_FBDUnitType.BLOCK, "BLOCK", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.BLOCK, 2, 3);
            // BLOCK is 2 x 3 with one INPUT and one OUTPUT item, both with IsCultural.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            List.Add(a);

            // 133
            a = new FBDUnitType(Enum_FBDUnitType.HMIBLOCK, "HMIBLOCK", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.HMIBLOCK, 1, 3);
            // HMIBLOCK and PAUSE each have a single IsCultural INPUT item at 1 x 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            List.Add(a);

            // 134
            a = new FBDUnitType(Enum_FBDUnitType.PAUSE, "PAUSE", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.PAUSE, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            List.Add(a);

            // 135
            a = new FBDUnitType(Enum_FBDUnitType.ZRNR, "ZRNR", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ZRNR, 2, 6);
            // ZRNR uses the DRVI eight-item layout at 2 x 6 but maps to PT ZRNR without a D
            // prefix.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 3, false, 0, 5) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 6, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 4, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 7, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 5, false, 0, 5) { IsCultural = true });
            List.Add(a);

            // 136
            a = new FBDUnitType(Enum_FBDUnitType.JOG, "JOG", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.JOG, 2, 4);
            // JOG uses the MBUS layout of two INPUT then two OUTPUT items.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 3, false, 0, 3) { IsCultural = true });
            List.Add(a);

            // 137
            a = new FBDUnitType(Enum_FBDUnitType.FOLLOW, "FOLLOW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FOLLOW, 2, 4);
            // FOLLOW uses the PTO layout.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 2, true, 2, false, 0, 3) { IsCultural = true });
            List.Add(a);

            // High Speed Counter
            a = new FBDUnitType(Enum_FBDUnitType.HCNT, "HCNT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.HCNT, 1, 4);
            // HCNT matches TON's four items and 1 x 4 size but, unlike EHCNT below, sets no
            // IsCultural on them.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            List.Add(a);
            // Enhanced High Speed Counter
            a = new FBDUnitType(Enum_FBDUnitType.EHCNT, "EHCNT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.EHCNT, 2, 6);
            // EHCNT is 2 x 6 with four IsCultural INPUT items whose last arguments run 2 to 5, and
            // no OUTPUT item.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4) { IsCultural = true });
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 3, false, 0, 5) { IsCultural = true });
            List.Add(a);
            // Cam
            a = new FBDUnitType(Enum_FBDUnitType.CAM, "CAM", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CAM, 1, 5);
            // CAM has a default height of 5 yet only three items, one IsCultural INPUT after
            // BOOLEAN and CALLABLE.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2) { IsCultural = true });
            List.Add(a);

            // 141
            a = new FBDUnitType(Enum_FBDUnitType.LOG, "LOG", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LOG, 1, 3);
            // LOG, FACT and the single-operand math units further down use the four-item
            // conversion layout at 1 x 3; POW, CMP, CMPD and CMPF use the five-item ANDW layout at
            // 1 x 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // 142
            a = new FBDUnitType(Enum_FBDUnitType.POW, "POW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.POW, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 143
            a = new FBDUnitType(Enum_FBDUnitType.FACT, "FACT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FACT, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 144
            a = new FBDUnitType(Enum_FBDUnitType.CMP, "CMP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CMP, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 145
            a = new FBDUnitType(Enum_FBDUnitType.CMPD, "CMPD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CMPD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 146
            a = new FBDUnitType(Enum_FBDUnitType.CMPF, "CMPF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CMPF, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);

            // 147
            a = new FBDUnitType(Enum_FBDUnitType.ZCP, "ZCP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ZCP, 1, 5);
            // ZCP, ZCPD and ZCPF are 1 x 5 with six items: three INPUT items whose fifth arguments
            // run 1 to 3 and last 2 to 4, then an OUTPUT whose seventh argument is 3 and last 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4));
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 3, false, 0, 4));
            List.Add(a);
            // 148
            a = new FBDUnitType(Enum_FBDUnitType.ZCPD, "ZCPD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ZCPD, 1, 5);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4));
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 3, false, 0, 4));
            List.Add(a);
            // 149
            a = new FBDUnitType(Enum_FBDUnitType.ZCPF, "ZCPF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ZCPF, 1, 5);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4));
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 3, false, 0, 4));
            List.Add(a);

            // 150
            a = new FBDUnitType(Enum_FBDUnitType.NEG, "NEG", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NEG, 1, 3);
            // NEG uses the conversion layout at 1 x 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 151
            a = new FBDUnitType(Enum_FBDUnitType.NEGD, "NEGD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.NEGD, 1, 5);
            // NEGD has the same four items as NEG but a default height of 5 instead of 3.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);

            // 152
            a = new FBDUnitType(Enum_FBDUnitType.XCH, "XCH", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.XCH, 1, 3);
            // XCH, XCHD and XCHF use the four-item conversion layout, one INPUT and one OUTPUT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 153
            a = new FBDUnitType(Enum_FBDUnitType.XCHD, "XCHD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.XCHD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 154
            a = new FBDUnitType(Enum_FBDUnitType.XCHF, "XCHF", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.XCHF, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 155
            a = new FBDUnitType(Enum_FBDUnitType.SMOV, "SMOV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SMOV, 1, 6);
            // SMOV is 1 x 6 with seven items: four INPUT items with fifth arguments 1 to 4, then
            // an OUTPUT item.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.INPUT, 3, true, 2, false, 0, 4));
            a.Items.Add(new FBDValueFormat(a, 5, string.Empty, Enum_FBDValueIO.INPUT, 4, true, 2, false, 0, 5));
            a.Items.Add(new FBDValueFormat(a, 6, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 5));
            List.Add(a);
            // 156
            a = new FBDUnitType(Enum_FBDUnitType.FMOV, "FMOV", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FMOV, 1, 4);
            // FMOV and FMOVD use the five-item ANDW layout at 1 x 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 157
            a = new FBDUnitType(Enum_FBDUnitType.FMOVD, "FMOVD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.FMOVD, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);

            // 181
            a = new FBDUnitType(Enum_FBDUnitType.ALTP, "ALTP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ALTP, 1, 3);
            // ALTP ends in a single OUTPUT item, the same three-item layout as ALT and ST.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 0, false, 0, 2));
            List.Add(a);
            // 182
            a = new FBDUnitType(Enum_FBDUnitType.SQRT, "SQRT", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SQRT, 1, 3);
            // SQRT through RAD all use the four-item conversion layout at 1 x 3, each with a
            // unique name and PT.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 183
            a = new FBDUnitType(Enum_FBDUnitType.SIN, "SIN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.SIN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 184
            a = new FBDUnitType(Enum_FBDUnitType.COS, "COS", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.COS, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 185
            a = new FBDUnitType(Enum_FBDUnitType.TAN, "TAN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.TAN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 186
            a = new FBDUnitType(Enum_FBDUnitType.LN, "LN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.LN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 187
            a = new FBDUnitType(Enum_FBDUnitType.EXP, "EXP", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.EXP, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 188
            a = new FBDUnitType(Enum_FBDUnitType.ASIN, "ASIN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ASIN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 189
            a = new FBDUnitType(Enum_FBDUnitType.ACOS, "ACOS", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ACOS, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 190
            a = new FBDUnitType(Enum_FBDUnitType.ATAN, "ATAN", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.ATAN, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 191
            a = new FBDUnitType(Enum_FBDUnitType.DEG, "DEG", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DEG, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 192
            a = new FBDUnitType(Enum_FBDUnitType.RAD, "RAD", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.RAD, 1, 3);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 1, false, 0, 2));
            List.Add(a);
            // 193
            a = new FBDUnitType(Enum_FBDUnitType.MULW, "MULW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.MULW, 1, 4);
            // MULW and DIVW use the ANDW five-item layout at 1 x 4.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 194
            a = new FBDUnitType(Enum_FBDUnitType.DIVW, "DIVW", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.DIVW, 1, 4);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 2, string.Empty, Enum_FBDValueIO.INPUT, 1, true, 0, false, 0, 2));
            a.Items.Add(new FBDValueFormat(a, 3, string.Empty, Enum_FBDValueIO.INPUT, 2, true, 1, false, 0, 3));
            a.Items.Add(new FBDValueFormat(a, 4, string.Empty, Enum_FBDValueIO.OUTPUT, 1, true, 2, false, 0, 3));
            List.Add(a);
            // 195
            a = new FBDUnitType(Enum_FBDUnitType.CALL, "CALL", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CALL, 1, 2);
            // CALL and CALLM are the last units registered; with only BOOLEAN and CALLABLE items
            // at 1 x 2 they match WDT's layout.
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);
            // 196
            a = new FBDUnitType(Enum_FBDUnitType.CALLM, "CALLM", Enum_FBDUnitShape.PLAIN, LadderUnitModel.Types.CALLM, 1, 2);
            a.Items.Add(new FBDValueFormat(a, 0, string.Empty, Enum_FBDValueIO.BOOLEAN, 0, false, -1, true, 0, 1));
            a.Items.Add(new FBDValueFormat(a, 1, string.Empty, Enum_FBDValueIO.CALLABLE, 0, false, -1, true, 0, 1));
            List.Add(a);

            // First pass, in registration order: later units overwrite earlier ones in TypeOfNames
            // and ListOfPT. Names are read through Name, which falls back to E's text if the
            // stored name is null.
            foreach (FBDUnitType type in List)
            {
                // The ContainsKey branch makes a repeated name replace the earlier mapping instead
                // of failing, as Dictionary.Add throws on a duplicate key; example: the Load unit
                // sets TypeOfNames["LD"] first and IMME_LD then replaces it. The nineteen repeated
                // names in this catalogue are "LD" and the eighteen compare names.
                if (TypeOfNames.ContainsKey(type.Name))
                    TypeOfNames[type.Name] = type;
                else
                    TypeOfNames.Add(type.Name, type);
                // Pads ListOfEnum with null until index (int)E exists, so the list grows to one
                // more than the largest enum value seen and unused values keep null. A negative
                // enum value would skip the padding and make the indexer below throw
                // ArgumentOutOfRangeException, so E values need to be non-negative.
                while (ListOfEnum.Count() <= (int)type.E)
                    ListOfEnum.Add(null);
                // Each E occurs once in this catalogue, so this write never replaces another unit;
                // a second unit with the same E would take over the slot without any error.
                ListOfEnum[(int)type.E] = type;
                // Units with PT NULL (AND, OR, XOR, IMME and IMME_LD) get no PT slot and are left
                // out of both PT lists.
                if(type.PT != LadderUnitModel.Types.NULL)
                {
                    // Same null padding as for ListOfEnum, sized by PT instead of E.
                    while (ListOfPT.Count() <= (int)type.PT)
                        ListOfPT.Add(null);
                    // For the eighteen shared compare PT values, the INPUT-shape compare is
                    // written first and the INV-prefixed unit then replaces it.
                    ListOfPT[(int)type.PT] = type;
                }
            }
            // AsEnumerable makes Reverse bind to LINQ's Enumerable.Reverse, which yields the units
            // back to front without touching List; List<T>.Reverse() would instead reverse List
            // itself in place and return nothing.
            foreach (FBDUnitType type in List.AsEnumerable().Reverse())
            {
                // Walking backwards, the earliest unit in List writes last, so ListOfPTPreview
                // keeps, for example, LDWEQ rather than INVW_EQ at
                // (int)LadderUnitModel.Types.LDWEQ. For a PT used by exactly one unit, both PT
                // lists hold the same instance.
                if(type.PT != LadderUnitModel.Types.NULL)
                {
                    // Both passes see the same set of PT values, so ListOfPTPreview ends with the
                    // same length as ListOfPT.
                    while (ListOfPTPreview.Count() <= (int)type.PT)
                        ListOfPTPreview.Add(null);
                    ListOfPTPreview[(int)type.PT] = type;
                }
            }
        }

        /// <summary>
        /// Looks a unit up by enum in ListOfEnum. It returns null for a negative value, for one
        /// beyond the largest registered E, and for any in-range value no unit uses, so callers
        /// must handle null. Being static and taking a parameter, it is an overload alongside the
        /// instance GetType() inherited from object, not a replacement for it.
        /// </summary>
        public static FBDUnitType GetType(Enum_FBDUnitType e)
        {
            // The range check returns null where List<T>'s indexer would throw for an index
            // outside 0 to Count - 1.
            if ((int)e < 0 || (int)e >= ListOfEnum.Count())
                return null;
            return ListOfEnum[(int)e];
        }

        // Members
        private Enum_FBDUnitType e;
        /// <summary>
        /// shape is fixed at construction and is what IsInput tests, together with IsOutput.
        /// </summary>
        private Enum_FBDUnitShape shape;
        /// <summary>
        /// name is null only if a caller passes null; Name then falls back to E's text, while
        /// ToString uses a placeholder.
        /// </summary>
        private string name;
        /// <summary>
        /// pt selects the LadderUnitFormat that Description and Outline prefer;
        /// LadderUnitModel.Types.NULL means no format is looked up.
        /// </summary>
        private LadderUnitModel.Types pt;
        /// <summary>
        /// description is only a fallback: it shows through Description only when PTFormat is null
        /// or its Describe is null.
        /// </summary>
        private string description;
        /// <summary>
        /// outline is likewise the fallback for Outline and starts as
        /// LadderUnitModel.Outlines.NULL.
        /// </summary>
        private LadderUnitModel.Outlines outline;
        /// <summary>
        /// items is allocated once per instance and handed out directly by Items, so additions made
        /// through that property change this list.
        /// </summary>
        private List<FBDValueFormat> items;
        /// <summary>
        /// defaultwidth and defaultheight have no setters; only the six-argument constructor gives
        /// them values other than 1.
        /// </summary>
        private int defaultwidth;
        private int defaultheight;

        // Constructor
        public FBDUnitType(Enum_FBDUnitType _e, string _name, Enum_FBDUnitShape _shape, LadderUnitModel.Types _pt)
        {
            // Stores the arguments without validation and starts with an empty Items list, outline
            // NULL and a 1 x 1 default size.
            e = _e;
            name = _name;
            shape = _shape;
            pt = _pt;
            // Outline reads this value only when the unit has no ladder format.
            outline = LadderUnitModel.Outlines.NULL;
            items = new List<FBDValueFormat>();
            // 1 x 1 is the size HLINE and VLINE keep; every other catalogue unit is built with the
            // six-argument constructor.
            defaultwidth = 1;
            defaultheight = 1;
        }
        /// <summary>
        /// Chains to the four-argument constructor first, which sets 1 x 1, then overwrites both
        /// sizes; the values are stored unchecked, so zero or negative sizes are kept as given.
        /// </summary>
        public FBDUnitType(Enum_FBDUnitType _e, string _name, Enum_FBDUnitShape _shape, LadderUnitModel.Types _pt, int _defaultwidth, int _defaultheight) : this(_e, _name, _shape, _pt)
        {
            defaultwidth = _defaultwidth;
            defaultheight = _defaultheight;
        }
        /// <summary>
        /// Unlike Name, which falls back to E's text, ToString returns a fixed placeholder when
        /// name is null.
        /// </summary>
        public override string ToString()
        {
            return name ?? "FBDUnitType:<null>";
        }

        // Properities
        public Enum_FBDUnitType E { get { return e; } }
        public Enum_FBDUnitShape Shape { get { return shape; } }
        /// <summary>
        /// Name never returns null, since it uses the stored name or E's text; TypeOfNames is keyed
        /// by this value.
        /// </summary>
        public string Name { get { return name ?? e.ToString(); } }
        /// <summary>
        /// PT is the index used for ListOfPT and ListOfPTPreview and for the format lookup in
        /// PTFormat.
        /// </summary>
        public LadderUnitModel.Types PT { get { return pt; } }
        /// <summary>
        /// Indexes LadderUnitModel.Formats by (int)pt, returning null without indexing when pt is
        /// NULL; Description and Outline call this on every read, so both depend on Formats having
        /// an entry at that index.
        /// </summary>
        public LadderUnitFormat PTFormat { get { return pt != LadderUnitModel.Types.NULL ? LadderUnitModel.Formats[(int)pt] : null; } }
        /// <summary>
        /// Precedence is the format's Describe, then the stored description, then string.Empty, so
        /// the result is never null. Example: for AND (PT NULL) with no description set, it returns
        /// string.Empty.
        /// </summary>
        public string Description
        {
            get { return PTFormat?.Describe ?? description ?? string.Empty; }
            // The setter stores the value even when a format exists, but the getter shows it only
            // if PTFormat is null or its Describe is null.
            set { description = value; }
        }
        public LadderUnitModel.Outlines Outline
        {
            // Returns the format's Outline whenever PTFormat is not null; the stored outline is
            // only the fallback of the null-conditional expression, so setting Outline on a unit
            // with a ladder format does not change what is read back unless that format yields
            // null.
            get { return PTFormat?.Outline ?? outline; }
            set { outline = value; }
        }
        /// <summary>
        /// Returns the live list typed as IList, so callers can add or remove items; for catalogue
        /// units such a change is seen by every user of the shared instance.
        /// </summary>
        public IList<FBDValueFormat> Items { get { return items; } }
        /// <summary>
        /// DefaultWidth and DefaultHeight are read-only after construction.
        /// </summary>
        public int DefaultWidth { get { return defaultwidth; } }
        public int DefaultHeight { get { return defaultheight; } }

        // Type selecter.
        public bool IsBase() { return IsBranchInputBase() || IsBranchOutputBase() || IsRoutedBase() || IsCompareBase(); }
        /// <summary>
        /// IsBase, just above, ORs the four predicates here; with IsBranchOutputBase returning
        /// false, it accepts AND, OR and XOR, the five routed units and the eighteen INV-prefixed
        /// compares, twenty-six catalogue units in all.
        /// </summary>
        public bool IsBranchInputBase() { return e == Enum_FBDUnitType.AND || e == Enum_FBDUnitType.OR || e == Enum_FBDUnitType.XOR; }
        /// <summary>
        /// Returns false for every unit, so it never changes the result of IsBase.
        /// </summary>
        public bool IsBranchOutputBase() { return false; }
        /// <summary>
        /// Matches by E only: INV, MEP, MEF, IMME and IMME_LD, the units with the two-item INPUT
        /// then OUTPUT layout.
        /// </summary>
        public bool IsRoutedBase() { return e == Enum_FBDUnitType.INV || e == Enum_FBDUnitType.MEP || e == Enum_FBDUnitType.MEF || e == Enum_FBDUnitType.IMME || e == Enum_FBDUnitType.IMME_LD; }
        /// <summary>
        /// Lists each of the eighteen INV-prefixed compare values explicitly; the INPUT-shape
        /// compares such as LDWEQ return false.
        /// </summary>
        public bool IsCompareBase() { return e == Enum_FBDUnitType.INVW_EQ ||
                e == Enum_FBDUnitType.INVW_G || e == Enum_FBDUnitType.INVW_L ||
                e == Enum_FBDUnitType.INVW_GE || e == Enum_FBDUnitType.INVW_LE ||
                e == Enum_FBDUnitType.INVW_NE || e == Enum_FBDUnitType.INVD_EQ ||
                e == Enum_FBDUnitType.INVD_G || e == Enum_FBDUnitType.INVD_L ||
                e == Enum_FBDUnitType.INVD_GE || e == Enum_FBDUnitType.INVD_LE ||
                e == Enum_FBDUnitType.INVD_NE || e == Enum_FBDUnitType.INVF_EQ ||
                e == Enum_FBDUnitType.INVF_G || e == Enum_FBDUnitType.INVF_L ||
                e == Enum_FBDUnitType.INVF_GE || e == Enum_FBDUnitType.INVF_LE ||
                e == Enum_FBDUnitType.INVF_NE; }
        /// <summary>
        /// Matches LBL, NEXT, STL and STLE; in the catalogue NEXT and STLE have no items and LBL
        /// and STL one.
        /// </summary>
        public bool IsLabel() { return e == Enum_FBDUnitType.LBL || e == Enum_FBDUnitType.NEXT || e == Enum_FBDUnitType.STL || e == Enum_FBDUnitType.STLE; }
        /// <summary>
        /// The six output units are all built with INPUT shape; this check is what keeps them out
        /// of IsInput.
        /// </summary>
        public bool IsOutput() { return e == Enum_FBDUnitType.OUT || e == Enum_FBDUnitType.OUTIM || e == Enum_FBDUnitType.SET || e == Enum_FBDUnitType.SETIM || e == Enum_FBDUnitType.RST || e == Enum_FBDUnitType.RSTIM; }
        /// <summary>
        /// True when shape is INPUT and E is not one of IsOutput's six; in the catalogue that is
        /// the six load units and the eighteen INPUT-shape compares, twenty-four units in all.
        /// </summary>
        public bool IsInput() { return shape == Enum_FBDUnitShape.INPUT && !IsOutput(); }
    }
}
