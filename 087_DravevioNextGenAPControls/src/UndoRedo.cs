/*
 * Supplies one undo/redo manager per area key. Each manager is created lazily through MEF
 * composition from an assembly in this assembly's directory, then cached in a static dictionary.
 * Only the empty key is reachable from outside, through Instance.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Controls
{
    public class UndoRedo
    {
        #region properties/fields

        private IUndoRedoManager manager;

        /// <summary>
        /// Cache keyed by undo area: each key's manager is composed once and reused, even when that
        /// result is null.
        /// </summary>
        private static Dictionary<string, IUndoRedoManager> undoManager = new Dictionary<string, IUndoRedoManager>();

        public static IUndoRedoManager Instance => UndoRedo.GetUndoManager("");

        /// <summary>
        /// AllowDefault lets composition succeed without a matching export, leaving Manager null
        /// instead of throwing.
        /// </summary>
        [Import(AllowDefault = true)]
        public IUndoRedoManager Manager
        {
            get { return this.manager; }
            set { this.manager = value; }
        }

        #endregion properties/fields

        private static IUndoRedoManager GetUndoManager(string undoArea = "")
        {
            if (undoManager.ContainsKey(undoArea))
            {
                return undoManager[undoArea];
            }
            // On a cache miss, a temporary UndoRedo is built just to run composition, and only its
            // imported Manager is kept.
            UndoRedo undoRedo = new UndoRedo();
            undoManager.Add(undoArea, undoRedo.Manager);
            return undoRedo.Manager;
        }

        #region constructors

        private UndoRedo()
        {
            var catalog = new AssemblyCatalog(Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Dravevio.NextGenAP.Core.UndoRedo.dll")));

            var container = new CompositionContainer(catalog);

            container.SatisfyImportsOnce(this);
        }

        #endregion constructors
    }
}
