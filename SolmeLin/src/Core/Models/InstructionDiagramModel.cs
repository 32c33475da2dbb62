/*
 * Re-raises, with itself as sender, what it hears from the ladder diagram it subscribes to in the
 * constructor. Children, LadderMode and IsCommentMode hold no state here and read the parent on
 * each access. The ladder's view is watched only while a view is bound, and SetView moves that
 * subscription. Dispose undoes every subscription.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// The instruction-list twin of a ladder diagram: one InstructionNetworkModel per network.
    /// It passes on the diagram's comment mode, the changes of its networks and, while an
    /// instruction-list view shows it, the property changes of the diagram's own view. Nothing
    /// of it is saved.
    /// </summary>
    public class InstructionDiagramModel : IInstructionDiagramModel, IModel
    {
        private LadderDiagramModel parent;
        private IViewModel view;
        private INotifyPropertyChanged parentview;

        public InstructionDiagramModel(LadderDiagramModel _parent)
        {
            parent = _parent;
            // Both subscriptions last until Dispose; the cast below throws if the parent's
            // Children does not implement INotifyCollectionChanged.
            parent.PropertyChanged += OnParentPropertyChanged;
            ((INotifyCollectionChanged)parent.Children).CollectionChanged += OnParentChildrenChanged;
        }

        public LadderDiagramModel Parent { get { return parent; } }
        IModel IModel.Parent { get { return parent; } }

        /// <summary>
        /// The instruction-list view showing this diagram.
        /// </summary>
        public InstructionDiagramViewModel View
        {
            get { return view as InstructionDiagramViewModel; }
            set { SetView(value); }
        }

        IViewModel IModel.View
        {
            get { return view; }
            set { SetView(value); }
        }

        private void SetView(IViewModel value)
        {
            // The old subscription goes first so that rebinding never leaves a second handler on
            // the ladder's view.
            if (parentview != null) parentview.PropertyChanged -= OnParentViewPropertyChanged;
            view = value;
            // The ladder's view is read only here, so if the ladder later gets another view, that
            // view is followed only after SetView runs again.
            parentview = view != null ? parent?.View as INotifyPropertyChanged : null;
            if (parentview != null) parentview.PropertyChanged += OnParentViewPropertyChanged;
        }

        /// <summary>
        /// Built afresh on each enumeration from the ladder's networks, so its order and count
        /// match theirs.
        /// </summary>
        public IEnumerable<InstructionNetworkModel> Children { get { return parent.Children.Select(n => n.Inst); } }
        public LadderModes LadderMode { get { return parent.LadderMode; } }
        public bool IsCommentMode { get { return parent.IsCommentMode; } }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangedEventHandler ViewPropertyChanged;
        public event NotifyCollectionChangedEventHandler ChildrenChanged;

        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two names are passed on, with the same args, since they are the only
            // ladder properties mirrored here.
            if (e.PropertyName == "IsCommentMode" || e.PropertyName == "LadderMode")
                PropertyChanged?.Invoke(this, e);
        }

        private void OnParentViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ViewPropertyChanged?.Invoke(this, e);
        }

        private void OnParentChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change becomes Reset, because the ladder's args carry networks and their
            // indices, not the InstructionNetworkModel items that listeners enumerate.
            ChildrenChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// A network changed or was compiled again.
        /// </summary>
        public void InvokeChildrenChanged()
        {
            // InstructionNetworkModel.Update calls this after recompiling a network, since no
            // collection change occurs then.
            ChildrenChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Save(XElement xele) { }
        public void Load(XElement xele) { }
        public void Save(BinaryWriter writer) { }
        public void Load(BinaryReader reader) { }

        public void Dispose()
        {
            // Parent is null after a first Dispose, so a repeated call does nothing.
            if (parent == null) return;
            SetView(null);
            parent.PropertyChanged -= OnParentPropertyChanged;
            ((INotifyCollectionChanged)parent.Children).CollectionChanged -= OnParentChildrenChanged;
            parent = null;
            PropertyChanged = null;
            ViewPropertyChanged = null;
            ChildrenChanged = null;
        }
    }
}
