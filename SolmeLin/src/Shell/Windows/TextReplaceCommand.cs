/*
 * Records a text replacement in a FuncBlockViewModel's Code so it can be reapplied or reverted,
 * and groups several such records. Redo puts newtext in place of oldtext at the stored offset, and
 * Undo puts oldtext back. Each step assumes the text at that offset is what the other step left
 * there. A group replays its commands in the order they were added and reverts them backwards.
 * After Dispose drops the model reference, Undo and Redo can no longer be called.
 */
using System;
using System.Collections.Generic;

using SolmeLin.Shell.Models;

namespace SolmeLin.Shell.Windows
{
    public class TextReplaceCommand : IDisposable
    {
        private FuncBlockViewModel fbvmodel;
        private int offset;
        private string oldtext, newtext;
        public TextReplaceCommand(FuncBlockViewModel _fbvmodel, int _offset, string _oldtext, string _newtext)
        {
            fbvmodel = _fbvmodel;
            offset = _offset;
            oldtext = _oldtext;
            newtext = _newtext;
        }

        public void Dispose()
        {
            fbvmodel = null;
        }

        public void Undo()
        {
            // Example: with Code "abXYdef" (after a Redo with offset 2, oldtext "c", newtext
            // "XY"), Undo keeps "ab", inserts "c", skips the two new characters, and gives
            // "abcdef".
            fbvmodel.Code = fbvmodel.Code.Substring(0, offset) + oldtext + fbvmodel.Code.Substring(offset + newtext.Length);
        }

        public void Redo()
        {
            fbvmodel.Code = fbvmodel.Code.Substring(0, offset) + newtext + fbvmodel.Code.Substring(offset + oldtext.Length);
        }
    }

    public class TextReplaceCommandGroup : IDisposable
    {
        private List<TextReplaceCommand> commands;
        public TextReplaceCommandGroup()
        {
            commands = new List<TextReplaceCommand>();
        }

        public void Dispose()
        {
            foreach (TextReplaceCommand cmd in commands)
            {
                cmd.Dispose();
            }
            commands = null;
        }

        public void Add(TextReplaceCommand cmd)
        {
            commands.Add(cmd);
        }

        /// <summary>
        /// Redo runs in the order added and Undo in reverse order. Each offset applies to the text
        /// left by the previous command.
        /// </summary>
        public void Undo()
        {
            for (int i = commands.Count - 1; i >= 0; i--)
            {
                commands[i].Undo();
            }
        }

        public void Redo()
        {
            foreach (TextReplaceCommand cmd in commands)
            {
                cmd.Redo();
            }
        }
    }
}
