// Stand-in for the host editor's document (namespace Document): one workspace, its length and
// its undo points. No file is read or written and no undo system is rebuilt.
using Api;
using Title3DAdapter;

namespace Document
{
    public class Document : ObservableObject, IDocument
    {
        private readonly WorkSpace _workSpace = new WorkSpace();
        private double _documentLength = 10;

        public event DocumentChangedEventHandler DocumentChangedEvent;

        public WorkSpace WorkSpace
        {
            get { return _workSpace; }
        }

        /// <summary>
        /// True while the workspace holds objects.
        /// </summary>
        public bool Is3DObjectEnable
        {
            get { return _workSpace.GetObjectCount() > 0; }
        }

        public double DocumentLength
        {
            get { return _documentLength; }
            set
            {
                if (_documentLength != value)
                {
                    _documentLength = value;
                    this.Notify("DocumentLength");
                }
            }
        }

        /// <summary>
        /// How many undo points have been marked.
        /// </summary>
        public int UndoPointCount { get; private set; }

        public void PrepareDoAction()
        {
            UndoPointCount++;
        }

        /// <summary>
        /// Announces that the document has been reloaded.
        /// </summary>
        public void Reload()
        {
            DocumentChangedEvent?.Invoke();
        }
    }
}
