/*
 * Describes one outline row as an id, a ladder network and a row index, and is used as a
 * TextLineOutlineBaseView's DataContext. Dispose only drops the network reference, after which
 * Network is null and drawing is skipped; repeated calls return at the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Models
{
    public class TextLineOutlineBaseInfo : IDisposable
    {
        private bool isdisposed;
        public bool IsDisposed { get { return isdisposed; } }
        public void Dispose()
        {
            if (isdisposed) return;
            isdisposed = true;
            network = null;
        }

        private int id;
        private LadderNetworkModel network;
        private int row;
        public int ID { get { return id; } }
        public LadderNetworkModel Network { get { return network; } }
        public int Row { get { return row; } }
        public TextLineOutlineBaseInfo(int _id, LadderNetworkModel _network, int _row)
        {
            id = _id;
            network = _network;
            row = _row;
        }
    }
}
