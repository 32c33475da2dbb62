/*
 * Parses an expression string into an SFCExprTree and binds its variable leaves to live values.
 * Analyze scans the text once and keeps a stack of open tree nodes, where the last node is the one
 * being filled. Each token opens or closes a bracket, attaches or restructures an operator node by
 * priority, or adds a leaf. A closing pass pops the stack, reports unclosed brackets and
 * unfinished parts, and collapses operator-less wrappers. If the syntax holds, the tree goes
 * through a type check and the parent unit's check. Each non-constant leaf then gets a ValueModel
 * registered with the value manager, and its store subscription is re-raised as ValueChanged;
 * re-analysis and Dispose undo those registrations.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// Holds one expression text with its parsed tree, its error list and its leaf nodes. The
    /// constructor parses at once, so a new instance already carries Tree and Errors. Each bound
    /// leaf value stays registered with the value manager until Analyze runs again or Dispose is
    /// called.
    /// </summary>
    public class SFCExpression : IDisposable, ISFCExpression
    {
        /// <summary>
        /// Owning unit, which may be null. When it has a View, bound stores get their VisualRefNum
        /// raised, and its AssertExpression gets the last say on a parsed tree.
        /// </summary>
        private SFCUnitModel parent;
        private string text;
        /// <summary>
        /// Root of the last parse. Check Errors before using it: after a failed parse it can be
        /// partly built, or left from an earlier parse when the closing pass stopped early.
        /// </summary>
        private SFCExprTree tree;
        /// <summary>
        /// Messages found by the last Analyze. Each has a position in text and a width: the
        /// operator's text length for operators, 1 for brackets, and 0 where no token is marked.
        /// </summary>
        private List<SFCExprError> errors;
        /// <summary>
        /// Leaf nodes of the last successful parse, in depth-first order. Non-constant leaves carry
        /// a ValueModel that this instance registered and has to release.
        /// </summary>
        private List<SFCExprTree> atomics;
        /// <summary>
        /// The lists must exist before Analyze runs, because Analyze first walks atomics to release
        /// old values and then clears both lists.
        /// </summary>
        public SFCExpression(SFCUnitModel _parent, string _text)
        {
            parent = _parent;
            text = _text;
            errors = new List<SFCExprError>();
            atomics = new List<SFCExprTree>();
            Analyze();
        }

        /// <summary>
        /// Releases every leaf value in the same steps Analyze uses before a reparse, then nulls
        /// the fields. After this the instance can't be analysed again, since Analyze would throw
        /// on the null lists. The VisualRefNum decrement is tied to parent.View, as in Analyze, so
        /// it pairs with the increment only while that View state is unchanged.
        /// </summary>
        public void Dispose()
        {
            IValueManager mgr = App.IFParent.ValueManager;
            foreach (SFCExprTree atomic in atomics)
            {
                ValueModel value = atomic.Value;
                if (value != null)
                {
                    if (parent?.View != null && value.Store != null) value.Store.VisualRefNum--;
                    mgr.Remove(value);
                    value.Dispose();
                }
            }
            parent = null;
            text = null;
            errors = null;
            atomics = null;
        }

        public SFCUnitModel Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Setting the text does not reparse. Call Analyze afterwards so that Tree, Errors and
        /// Atomics follow the new text.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public SFCExprTree Tree
        {
            get { return tree; }
        }

        /// <summary>
        /// This is the list object itself, which each Analyze clears and refills; it is null after
        /// Dispose.
        /// </summary>
        public List<SFCExprError> Errors
        {
            get { return errors; }
        }

        public List<SFCExprTree> Atomics
        {
            get { return atomics; }
        }

        /// <summary>
        /// Reparses the same text under the new parent instead of sharing nodes, so the copy gets
        /// its own leaf values, registrations and subscriptions.
        /// </summary>
        public SFCExpression Clone(SFCUnitModel _parent)
        {
            return new SFCExpression(_parent, text);
        }

        /// <summary>
        /// Returns the root on success. When only the type or parent check failed, it returns the
        /// root with Errors filled; when the syntax is broken, it returns null. The constructor
        /// ignores this result.
        /// </summary>
        public SFCExprTree Analyze()
        {
            IValueManager mgr = App.IFParent.ValueManager;
            // Undoes the previous binding first. Constants were never bound and are skipped. Each
            // bound value is unsubscribed, uncounted, removed from the manager and disposed,
            // mirroring the binding steps at the end of this method.
            foreach (SFCExprTree atomic in atomics)
            {
                if (atomic.IsConst()) continue;
                ValueModel value = atomic.Value;
                if (value != null)
                {
                    if (value.Store != null)
                    {
                        Listen(value.Store, false);
                        if (parent?.View != null) value.Store.VisualRefNum--;
                    }
                    mgr.Remove(value);
                    value.Dispose();
                }
            }

            // Both lists start empty for this parse. atomics is refilled only after every check
            // passes, so it stays empty on any error.
            errors.Clear();
            atomics.Clear();

            // The stack holds the nodes still open, and its last node receives the next token. A
            // node's State means NEW for empty, OPER for an operator waiting for an operand,
            // WAITING_OPER for an operand waiting for an operator, and OPER_COMPLETE for finished.
            List<SFCExprTree> compose_stack = new List<SFCExprTree>();
            // The root starts empty and unbracketed at index 0. A looser operator that wraps it
            // takes its place on the stack.
            compose_stack.Add(new SFCExprTree(this, null, 0, false));

            // npos is where the next token starts. Each branch moves it past the token it read,
            // and the loop header skips separators from there.
            int npos = 0;
            for (int pos = 0; pos < text.Length; pos = SkipSeparators(npos))
            {
                npos = pos + 1;
                SFCExprTree newtree = null;
                SFCExprTree top = compose_stack.Count() > 0 ? 
                    compose_stack[compose_stack.Count() - 1] : null;
                // Zero means the character formed no operator; the token is then read as a bracket
                // or a leaf.
                SFCExprOper newoper = 0;
                bool skip_normal = false;
                
                // Upper-casing the character makes operator keywords case-insensitive, so and, And
                // and AND all match. Leaf names keep their original case because they are cut from
                // text.
                switch(char.ToUpper(text[pos]))
                {
                    // An opening bracket counts as an operand of the current node, so the node
                    // advances as it would for a value, and a bracketed node is pushed to collect
                    // the contents. After a finished operand, the bracket is reported as a missing
                    // operator and nothing is pushed.
                    case '(':
                        {
                            skip_normal = true;
                            npos = pos + 1;
                            if (top.State == SFCExprState.OPER)
                            {
                                if (top.OpLoc == SFCExprOperLocation.PREFIX) top.State = SFCExprState.OPER_COMPLETE;
                                else top.State = SFCExprState.WAITING_OPER;
                            }
                            else if (top.State == SFCExprState.NEW)
                            {
                                top.OpLoc = SFCExprOperLocation.INFIX;
                                top.State = SFCExprState.WAITING_OPER;
                            }
                            else
                            {
                                errors.Add(new SFCExprError("运算符缺失。", pos, 0));
                                continue;
                            }
                            // The bracket node keeps the bracket's position as its index, and the
                            // closing pass reports an unclosed bracket at that index.
                            newtree = new SFCExprTree(this, top, pos, true);
                            newtree.State = SFCExprState.NEW;
                            newtree.HasCurve = true;
                            newtree.Operator = SFCExprOper.NONE;
                            top.Children.Add(newtree);
                            compose_stack.Add(newtree);
                            break;
                        }
                    case ')':
                        {
                            skip_normal = true;
                            npos = pos + 1;
                            // Closing pops finished infix and prefix nodes until it reaches the
                            // nearest node that opened a bracket.
                            while(top != null && !top.HasCurve && ((top.State == SFCExprState.WAITING_OPER && top.OpLoc == SFCExprOperLocation.INFIX) || (top.State == SFCExprState.OPER_COMPLETE && top.OpLoc == SFCExprOperLocation.PREFIX)))
                            {
                                top.State = SFCExprState.OPER_COMPLETE;
                                compose_stack.RemoveAt(compose_stack.Count() - 1);
                                // Popping the root empties the stack; top then still refers to the
                                // popped root, which is reported below as having no opening
                                // partner.
                                if (compose_stack.Count() == 0) break;
                                top = compose_stack.LastOrDefault();
                            }
                            if (top == null || !top.HasCurve)
                            {
                                errors.Add(new SFCExprError("左括号缺失。", pos, 1));
                            }
                            else
                            {
                                // Marking the bracket closed stops a later wrapper from taking it
                                // over.
                                top.EndCurve = true;
                                if (top.OpLoc == SFCExprOperLocation.INFIX && top.State == SFCExprState.WAITING_OPER)
                                {
                                    top.State = SFCExprState.OPER_COMPLETE;
                                }
                                // A closed bracket with complete contents is popped. One closed
                                // over an empty or half-built body, as in () or (A +), is reported
                                // and popped anyway so scanning can go on.
                                if (top.State == SFCExprState.OPER_COMPLETE)
                                {
                                    compose_stack.RemoveAt(compose_stack.Count() - 1);
                                }
                                else
                                {
                                    errors.Add(new SFCExprError("非法的左括号位置。", pos, 1));
                                    compose_stack.RemoveAt(compose_stack.Count() - 1);
                                }
                            }
                            break;
                        }
                    case '<':
                        // Two-character operators look one character ahead within bounds; without
                        // the second character, '<' and '>' stand alone.
                        if (pos + 1 < text.Length && char.ToUpper(text[pos + 1]) == '=')
                        {
                            newoper = SFCExprOper.SMALL_EQUAL;
                            npos = pos + 2;
                        }
                        else
                        {
                            newoper = SFCExprOper.SMALL;
                            npos = pos + 1;
                        }
                        break;
                    case '>':
                        if (pos + 1 < text.Length && char.ToUpper(text[pos + 1]) == '=')
                        {
                            newoper = SFCExprOper.GREATER_EQUAL;
                            npos = pos + 2;
                        }
                        else
                        {
                            newoper = SFCExprOper.GREATER;
                            npos = pos + 1;
                        }
                        break;
                    case '=':
                        newoper = SFCExprOper.EQUAL;
                        npos = pos + 1;
                        break;
                    case '!':
                        // A '!' not followed by '=' yields no operator, so it is read as the start
                        // of a leaf below.
                        if (pos + 1 < text.Length && char.ToUpper(text[pos + 1]) == '=')
                        {
                            newoper = SFCExprOper.NOT_EQUAL;
                            npos = pos + 2;
                        }
                        break;
                    case '+':
                        newoper = SFCExprOper.ADD;
                        npos = pos + 1;
                        break;
                    case '-':
                        newoper = SFCExprOper.SUB;
                        npos = pos + 1;
                        break;
                    case '*':
                        newoper = SFCExprOper.MUL;
                        npos = pos + 1;
                        break;
                    case '/':
                        newoper = SFCExprOper.DIV;
                        npos = pos + 1;
                        break;
                    case 'N':
                        // Keyword operators match only when the whole keyword fits in the text.
                        // Otherwise the letter falls through and starts a name, so N1 becomes one
                        // leaf.
                        if (pos + 2 < text.Length && char.ToUpper(text[pos + 1]) == 'O' && char.ToUpper(text[pos + 2]) == 'T')
                        {
                            newoper = SFCExprOper.NOT;
                            npos = pos + 3;
                        }
                        break;
                    case 'A':
                        if (pos + 2 < text.Length && char.ToUpper(text[pos + 1]) == 'N' && char.ToUpper(text[pos + 2]) == 'D')
                        {
                            newoper = SFCExprOper.AND;
                            npos = pos + 3;
                        }
                        break;
                    case 'O':
                        if (pos + 1 < text.Length && char.ToUpper(text[pos + 1]) == 'R')
                        {
                            newoper = SFCExprOper.OR;
                            npos = pos + 2;
                        }
                        break;
                    case 'M':
                        // MEP and MEF share the letters ME and are told apart by the third
                        // character.
                        if (pos + 2 < text.Length && char.ToUpper(text[pos + 1]) == 'E' && char.ToUpper(text[pos + 2]) == 'P')
                        {
                            newoper = SFCExprOper.MEP;
                            npos = pos + 3;
                        }
                        else if (pos + 2 < text.Length && char.ToUpper(text[pos + 1]) == 'E' && char.ToUpper(text[pos + 2]) == 'F')
                        {
                            newoper = SFCExprOper.MEF;
                            npos = pos + 3;
                        }
                        break;
                    case 'X':
                        if (pos + 2 < text.Length && char.ToUpper(text[pos + 1]) == 'O' && char.ToUpper(text[pos + 2]) == 'R')
                        {
                            newoper = SFCExprOper.XOR;
                            npos = pos + 3;
                        }
                        break;
                    case 'I':
                        if (pos + 1 < text.Length && char.ToUpper(text[pos + 1]) == 'M')
                        {
                            newoper = SFCExprOper.IM;
                            npos = pos + 2;
                        }
                        break;
                }
                // A stray ')' can pop even the root. A fresh root then adopts the popped node as
                // its only child and waits for an operator, so scanning can continue and report
                // further errors.
                if (compose_stack.Count() == 0)
                {
                    skip_normal = true;
                    newtree = new SFCExprTree(this, null, 0, false);
                    newtree.Children.Add(top);
                    newtree.State = SFCExprState.WAITING_OPER;
                    top.Parent = newtree;
                    compose_stack.Add(newtree);
                }
                if (skip_normal) continue;
                // For operator tokens, the node to change is chosen by where the operator may
                // stand and by how tightly it binds.
                if (newoper != 0)
                {
                    // Infos is indexed by the operator's enum value.
                    SFCExprOperInfo inf = SFCExprOperInfo.Infos[(int)newoper];
                    bool s_prefix = ((inf.SupportLocations & SFCExprOperSupportLocation.PREFIX) > 0);
                    bool s_infix = ((inf.SupportLocations & SFCExprOperSupportLocation.INFIX) > 0);
                    // Priority packs the prefix priority in its low byte and the infix priority in
                    // the next byte; a Priority of 0x0302, for instance, gives prefix 2 and infix
                    // 3. A smaller number binds tighter.
                    int prefix_priority = (inf.Priority & 0x0000FF);
                    int infix_priority = (inf.Priority & 0x00FF00) >> 8;
                    // An infix operator first closes the finished inner nodes that bind at least as
                    // tightly, so A + B * C > D becomes (A + B * C) > D and not A + (B * C > D).
                    while (s_infix && compose_stack.Count() > 1 && !top.HasCurve
                        && (top.State == SFCExprState.WAITING_OPER || top.State == SFCExprState.OPER_COMPLETE))
                    {
                        // Suppose '*' has a smaller infix number than '+', and '+' a smaller one
                        // than '>'. In A + B * C > D, when '>' arrives the '*' node is on top with
                        // the '+' node beneath it. '+' is not above '>', so the '*' node is closed
                        // and popped, and the '+' node becomes top; the wrapping case then puts it
                        // under '>'.
                        SFCExprTree outer = compose_stack[compose_stack.Count() - 2];
                        // A node without an operator, such as the root or a bracket with one
                        // value, ends the climb.
                        if (outer.Operator == SFCExprOper.NONE) break;
                        int outer_priority = SFCExprOperInfo.Infos[(int)outer.Operator].Priority;
                        outer_priority = outer.OpLoc == SFCExprOperLocation.PREFIX ? outer_priority & 0x0000FF : (outer_priority & 0x00FF00) >> 8;
                        if (outer_priority > infix_priority) break;
                        top.State = SFCExprState.OPER_COMPLETE;
                        compose_stack.RemoveAt(compose_stack.Count() - 1);
                        top = outer;
                    }
                    // From here on top has an operator. The branches follow its position and
                    // state, and each sketch shows the tree before and after.
                    if (top.Operator != SFCExprOper.NONE)
                    {
                        SFCExprOperInfo last_inf = SFCExprOperInfo.Infos[(int)top.Operator];
                        if (top.OpLoc == SFCExprOperLocation.PREFIX) /*  OPER * OPER  */
                        {
                            int last_priority = last_inf.Priority & 0x0000FF;
                            // For a finished prefix node such as NOT A, the new infix operator
                            // either binds tighter and takes over the operand, giving NOT (A AND
                            // B), or binds looser and takes the prefix node as its left operand,
                            // giving (NOT A) AND B. Equal numbers take the first form because it
                            // is tested first.
                            if (top.State == SFCExprState.OPER_COMPLETE)
                            {
                                if (s_infix && infix_priority <= last_priority)
                                {
                                    /*
                                        Before :
                                        [top] : OPER_COMPLETE : PREFIX :
                                         + VALUE :
                                    
                                        Now :
                                        [top] : OPER_COMPLETE : PREFIX :
                                         + [tree] : OPER : INFIX : newoper
                                            + VALUE :
                                            + NEW :
                                    */
                                    newtree = new SFCExprTree(this, top, pos, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.INFIX;
                                    // The Atomics, Children and Opers of top move into the new
                                    // node, which then becomes top's only child.
                                    newtree.Atomics = top.Atomics;
                                    newtree.Children.AddRange(top.Children);
                                    newtree.Opers.AddRange(top.Opers);
                                    newtree.Opers.Add(newoper);
                                    newtree.State = SFCExprState.OPER;
                                    top.Children.Clear();
                                    top.Children.Add(newtree);
                                    top.State = SFCExprState.OPER_COMPLETE;
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                else if (s_infix && last_priority <= infix_priority)
                                {
                                    /*
                                        Before :
                                        [top] : OPER_COMPLETE : PREFIX :
                                          + VALUE :
                                    
                                        Now :
                                        [tree] : OPER : INFIX : newoper
                                          + [top] : OPER_COMPLETE : PREFIX :
                                            + VALUE :
                                          + NEW :
                                    */

                                    SFCExprTree parent = top.Parent;
                                    // The wrapper takes top's index and slot. top is its parent's
                                    // last child, so replacing the parent's last child swaps the
                                    // wrapper in.
                                    newtree = new SFCExprTree(this, parent, top.Index, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.INFIX;
                                    newtree.Children.Add(top);
                                    newtree.Opers.Add(newoper);
                                    newtree.State = SFCExprState.OPER;
                                    top.Parent = newtree;
                                    if (parent != null)
                                    {
                                        parent.Children.RemoveAt(parent.Children.Count() - 1);
                                        parent.Children.Add(newtree);
                                    }
                                    // If top opened a bracket that is still open, the wrapper
                                    // takes over the bracket. The later ')' then closes the
                                    // wrapper and covers the whole bracketed text, as in (NOT A OR
                                    // B).
                                    if (top.HasCurve && !top.EndCurve)
                                    {
                                        newtree.HasCurve = true;
                                        newtree.EndCurve = false;
                                        top.HasCurve = false;
                                    }
                                    // The wrapper replaces top on the stack; top remains only as
                                    // the wrapper's child.
                                    compose_stack.RemoveAt(compose_stack.Count() - 1);
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                errors.Add(new SFCExprError("运算符位置不合法(0)。", pos, inf.Text.Length));
                                continue;
                            }
                            else if (top.State == SFCExprState.OPER)
                            {
                                // A prefix node still waiting for its operand accepts only another
                                // prefix operator that binds at least as tightly, as in NOT NOT A.
                                // The outer node counts as complete because the nested node is its
                                // operand.
                                if (s_prefix && prefix_priority <= last_priority)
                                {
                                    /* 
                                        Before :
                                        [top] : OPER : PREFIX :
                                    
                                        Now :
                                        [top] : OPER_COMPLETE : PREFIX :
                                          + [tree] : OPER : PREFIX : newoper
                                    */

                                    newtree = new SFCExprTree(this, top, pos, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.PREFIX;
                                    newtree.State = SFCExprState.OPER;
                                    top.Children.Add(newtree);
                                    top.State = SFCExprState.OPER_COMPLETE;
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                errors.Add(new SFCExprError("运算符位置不合法(1)。", pos, inf.Text.Length));
                                continue;
                            }
                            errors.Add(new SFCExprError("运算符位置不合法(2)。", pos, inf.Text.Length));
                            continue;
                        }
                        else if (top.OpLoc == SFCExprOperLocation.INFIX) /*  * OPER *  */
                        {
                            // For an infix top, the infix byte of its operator is the one
                            // compared.
                            int last_2priority = (last_inf.Priority & 0x00FF00) >> 8;
                            if (top.State == SFCExprState.OPER)
                            {
                                // An infix node that has just read its operator accepts a prefix
                                // operator as its right operand, as in A AND NOT B, if the prefix
                                // binds at least as tightly.
                                if (s_prefix && prefix_priority <= last_2priority)
                                {
                                    /*
                                        Before :
                                        [top] : OPER : INFIX : TopOper
                                    
                                        Now :
                                        [top] : WAITING_OPER : INFIX : TopOper
                                          + [tree] : OPER : PREFIX : newoper
                                    */

                                    newtree = new SFCExprTree(this, top, pos, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.PREFIX;
                                    newtree.State = SFCExprState.OPER;
                                    top.Children.Add(newtree);
                                    top.State = SFCExprState.WAITING_OPER;
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                errors.Add(new SFCExprError("运算符位置不合法(3)。", pos, inf.Text.Length));
                                continue;
                            }
                            else if (top.State == SFCExprState.WAITING_OPER)
                            {
                                if (top.Operator == SFCExprOper.NONE)
                                {
                                    /*
                                        Before :
                                        [top] : WAITING_OPER : INFIX : NONE
                                    
                                        Now :
                                        [top] : OPER : INFIX : newoper
                                    */

                                    top.Operator = newoper;
                                    top.Opers.Add(newoper);
                                    top.State = SFCExprState.OPER;
                                    continue;
                                }
                                // At the same infix priority the chain stays flat. If + and -
                                // share a priority, A + B - C is one node with children A, B and C
                                // and Opers holding + then -, while Operator keeps the first
                                // operator.
                                if(s_infix && infix_priority == last_2priority)
                                {
                                    /*
                                        Before :
                                        [tree] : WAITING_OPER : INFIX : TopOper
                                          + [top] : OPER_COMPLETE : PREFIX :
                                    
                                        Now :
                                        [tree] : OPER : INFIX : newoper
                                          + [top] : OPER_COMPLETE : PREFIX :
                                    */
                                    
                                    top.Opers.Add(newoper);
                                    top.State = SFCExprState.OPER;
                                    continue;
                                }
                                // A looser operator wraps top whole. With '*' tighter than '+', A
                                // * B + C becomes a '+' node over the finished '*' node, using the
                                // same slot swap and bracket takeover as the prefix case.
                                if(s_infix && infix_priority > last_2priority)
                                {
                                    /*
                                        Before :
                                        [tree] : WAITING_OPER : INFIX : TopOper
                                          + [top] : OPER_COMPLETE : PREFIX :
                                    
                                        Now : 
                                        [parent] : OPER : INFIX : newoper
                                          + [tree] : OPER_COMPLETE : INFIX : TopOper
                                          + NEW :
                                    */

                                    SFCExprTree parent = top.Parent;
                                    newtree = new SFCExprTree(this, top.Parent, top.Index, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.INFIX;
                                    newtree.Children.Add(top);
                                    newtree.Opers.Add(newoper);
                                    newtree.State = SFCExprState.OPER;
                                    top.Parent = newtree;
                                    top.State = SFCExprState.OPER_COMPLETE;
                                    if (parent != null)
                                    {
                                        parent.Children.RemoveAt(parent.Children.Count() - 1);
                                        parent.Children.Add(newtree);
                                    }
                                    if (top.HasCurve && !top.EndCurve)
                                    {
                                        newtree.HasCurve = true;
                                        newtree.EndCurve = false;
                                        top.HasCurve = false;
                                    }
                                    compose_stack.RemoveAt(compose_stack.Count() - 1);
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                // A tighter operator takes top's last operand. In A + B * C the
                                // '*' node takes B from the '+' node and is pushed, so C lands in
                                // it.
                                if(s_infix && infix_priority < last_2priority)
                                {
                                    /*
                                        Before :
                                        [top] : WAITING_OPER : INFIX : TopOper
                                          + VALUE :
                                    
                                        Now :
                                        [top] : WAITING_OPER : INFIX : TopOper
                                          + [tree] : OPER : INFIX : newoper
                                            + VALUE :
                                            + NEW :
                                    */

                                    SFCExprTree lastc = top.Children.LastOrDefault();
                                    newtree = new SFCExprTree(this, top, lastc.Index, false);
                                    newtree.Operator = newoper;
                                    newtree.OpLoc = SFCExprOperLocation.INFIX;
                                    newtree.Children.Add(lastc);
                                    newtree.Opers.Add(newoper);
                                    newtree.State = SFCExprState.OPER;
                                    lastc.Parent = newtree;
                                    top.Children.RemoveAt(top.Children.Count() - 1);
                                    top.Children.Add(newtree);
                                    compose_stack.Add(newtree);
                                    continue;
                                }
                                errors.Add(new SFCExprError("运算符位置不合法(4)，不可以作为中间运算符。", pos, inf.Text.Length));
                                continue;
                            }
                            continue;
                        }
                        // This is reached when top has an operator whose OpLoc is neither PREFIX
                        // nor INFIX.
                        errors.Add(new SFCExprError("运算符位置不合法(5)，不能在已经完成的表达式后加入运算符。", pos, inf.Text.Length));
                        continue;
                    }
                    else
                    {
                        // top has no operator yet. An empty node takes a prefix operator, and a
                        // node holding one operand takes an infix operator; in any other case the
                        // operator can't stand there.
                        if (top.State == SFCExprState.NEW && s_prefix)
                        {
                            /*
                                Before : 
                                [top] : NEW : NONE :
                            
                                Now : 
                                [top] : OPER : PREFIX : newoper
                            */

                            top.Operator = newoper;
                            top.OpLoc = SFCExprOperLocation.PREFIX;
                            top.State = SFCExprState.OPER;
                            continue;
                        }
                        if (top.State == SFCExprState.WAITING_OPER && s_infix)
                        {
                            /*
                                Before : 
                                [top] : WAITING_OPER : INFIX : NONE
                                 + VALUE :
                            
                                Now : 
                                [top] : OPER : INFIX : newoper
                                 + VALUE :
                            */

                            top.Operator = newoper;
                            top.OpLoc = SFCExprOperLocation.INFIX;
                            top.State = SFCExprState.OPER;
                            top.Opers.Add(newoper);
                            continue;
                        }
                        if (top.State == SFCExprState.NEW)
                        {
                            errors.Add(new SFCExprError("运算符位置不合法(6)，不能将这个运算符前置。", pos, inf.Text.Length));
                            continue;
                        }
                        if (top.State == SFCExprState.WAITING_OPER)
                        {
                            errors.Add(new SFCExprError("运算符位置不合法(7)，不能将这个运算符放在中间。", pos, inf.Text.Length));
                            continue;
                        }
                        errors.Add(new SFCExprError("运算符位置不合法(8)。", pos, inf.Text.Length));
                        continue;
                    }
                }

                // Any other character starts a leaf that runs over letters, digits and dots. The
                // first character is taken whatever it is, so D100, 1.5 and X0 are each one leaf.
                npos = pos + 1;
                while(npos < text.Length && (char.IsLetterOrDigit(text[npos]) || text[npos] == '.')) npos += 1;
                // The leaf is complete when created and is attached to the node on top without
                // being pushed.
                newtree = new SFCExprTree(this, top, pos, false);
                newtree.Atomics = text.Substring(pos, npos - pos);
                newtree.State = SFCExprState.OPER_COMPLETE;
                // After an operator, a leaf finishes a prefix node or lets an infix node wait for
                // its next operator. In an empty node it becomes the first operand. A leaf after a
                // finished operand means an operator is missing.
                if (top.State == SFCExprState.OPER)
                {
                    top.Children.Add(newtree);
                    if (top.OpLoc == SFCExprOperLocation.PREFIX) top.State = SFCExprState.OPER_COMPLETE;
                    else top.State = SFCExprState.WAITING_OPER;
                    continue;
                }
                else if (top.State == SFCExprState.NEW)
                {
                    top.Children.Add(newtree);
                    top.OpLoc = SFCExprOperLocation.INFIX;
                    top.State = SFCExprState.WAITING_OPER;
                    continue;
                }
                errors.Add(new SFCExprError("运算符缺失。", pos, 0));
            }

            // The closing pass pops every node still open. tree ends as the last node popped,
            // which is the root, after any wrapper collapse.
            while (compose_stack.Count() > 0)
            {
                SFCExprTree top = compose_stack.LastOrDefault();
                bool skip_else = false;
                compose_stack.RemoveAt(compose_stack.Count() - 1);
                if (compose_stack.Count() == 0) tree = top;
                // A bracket node that was never closed is reported at its opening position.
                if (top.HasCurve && !top.EndCurve)
                {
                    errors.Add(new SFCExprError("右括号缺失。", top.Index, 1));
                    skip_else = true;
                    continue;
                }
                // A wrapper with no operator and no bracket, holding an operand, gives way to its
                // first child in the parent. The loop repeats on that child, so a chain of such
                // wrappers around one value reduces to the value.
                while(top.Operator == SFCExprOper.NONE && !top.HasCurve && top.State == SFCExprState.WAITING_OPER)
                {
                    SFCExprTree node = top.Children.FirstOrDefault();
                    if (node == null)
                    {
                        errors.Add(new SFCExprError("空表达式。", top.Index, 0));
                        skip_else = true;
                        break;
                    }
                    node.Parent = top.Parent;
                    if (top.Parent != null)
                    {
                        top.Parent.Children.Remove(top);
                        top.Parent.Children.Add(node);
                    }
                    top = node;
                    if (top.HasCurve && !top.EndCurve)
                    {
                        errors.Add(new SFCExprError("右括号缺失。", top.Index, 1));
                        skip_else = true;
                        break;
                    }
                }
                // tree is set again so it refers to the node left after the collapse, not to the
                // removed wrapper.
                if (compose_stack.Count() == 0) tree = top;
                // An infix node that has its last operand is finished.
                if(top.OpLoc == SFCExprOperLocation.INFIX && top.State == SFCExprState.WAITING_OPER)
                    top.State = SFCExprState.OPER_COMPLETE;
                if (!skip_else)
                {
                    // The remaining states mean a prefix without an operand or an unfinished chain
                    // such as A +. The pass returns null as soon as any error is recorded.
                    if (top.OpLoc == SFCExprOperLocation.PREFIX && top.State != SFCExprState.OPER_COMPLETE)
                        errors.Add(new SFCExprError("单一的前置表达式。", top.Index, 0));
                    else if (top.State != SFCExprState.OPER_COMPLETE)
                        errors.Add(new SFCExprError("表达式未完成。", top.Index, 0));
                    if (errors.Count() > 0) return null;
                }
            }

            // Semantic checks run only on a syntactically whole tree: UpdateRoute, then the type
            // check, then the parent's own assertion, which returns a message or null. Errors from
            // these checks still return the tree, which tells them apart from syntax errors, and
            // atomics stays empty.
            if (errors.Count() > 0) return null;
            tree.UpdateRoute();
            tree.CheckValueType(errors);
            string assert_info = parent?.AssertExpression(this, tree);
            if (assert_info != null) errors.Add(new SFCExprError(assert_info, 0, 0));
            if (errors.Count() > 0) return tree;

            // Leaves are collected depth-first from the root, with each node checked before its
            // children.
            GatherAtomics(tree);
            foreach (SFCExprTree atomic in atomics)
            {
                // Constants get no value. Names are looked up in the value manager, and a name
                // that matches nothing (EmptyInfo) stays unbound without an error.
                if (atomic.IsConst()) continue;
                string var_name = atomic.Atomics;
                IValueInfo info = null;
                // The first character is tested as written, without upper-casing. A name starting
                // with D is tried whole and then without the D, for example D100 and then 100. A
                // name starting with F is always looked up without its first character.
                switch (atomic.Atomics[0])
                {
                    case 'D':
                        info = mgr[var_name];
                        if (info == mgr.EmptyInfo)
                        {
                            var_name = var_name.Substring(1);
                            info = mgr[var_name];
                        }
                        break;
                    case 'F':
                        var_name = var_name.Substring(1);
                        info = mgr[var_name];
                        break;
                    default:
                        info = mgr[var_name];
                        break;
                }
                if (info != mgr.EmptyInfo)
                {
                    // The new value takes Text and the format's Regexs from mgr.LastAnalyzer, read
                    // right after the lookup, but uses a TMP format with the leaf's ReturnType.
                    ValueModel copy_value = (ValueModel)mgr.LastAnalyzer;
                    var value_fmt = new ValueFormat("TMP", atomic.ReturnType, true, false, 0, copy_value.Format.Regexs, null, null, null, null);
                    ValueModel value = new ValueModel(null, value_fmt) { Text = copy_value.Text };
                    // Registration with the manager and storing the value on the leaf are the
                    // steps that the release loops in Analyze and Dispose undo.
                    mgr.Add(value);
                    atomic.Value = value;
                    // A store is subscribed and counted only when the value has one. The count
                    // follows parent.View here, as it does on release.
                    if (value.Store != null)
                    {
                        Listen(value.Store, true);
                        if (parent?.View != null) value.Store.VisualRefNum++;
                    }
                }
            }

            return tree;
        }

        /// <summary>
        /// Returns the first index at or after pos that isn't a Unicode separator, or text.Length.
        /// Tabs and other control characters are not separators, so they are not skipped.
        /// </summary>
        private int SkipSeparators(int pos)
        {
            while (pos < text.Length && char.IsSeparator(text[pos])) pos++;
            return pos;
        }

        /// <summary>
        /// Recursive walk in which each node's IsAtomics decides whether it is a leaf.
        /// </summary>
        private void GatherAtomics(SFCExprTree node)
        {
            if (node.IsAtomics()) atomics.Add(node);
            foreach (SFCExprTree child in node.Children)
            {
                GatherAtomics(child);
            }
        }

        /// <summary>
        /// Subscribes to (or leaves) a store's changes. The WPF delegate is built only in here, so
        /// that the callers run without WPF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Listen(ValueStore store, bool listen)
        {
            if (listen) store.ValueChanged += OnValueChanged;
            else store.ValueChanged -= OnValueChanged;
        }

        /// <summary>
        /// Raised with this expression as sender whenever a subscribed store reports a change.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Passes on the store's RoutedEventArgs unchanged, replacing only the sender.
        /// </summary>
        private void OnValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }
    }
}
