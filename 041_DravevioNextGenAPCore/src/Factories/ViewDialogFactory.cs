/*
 * Finds and creates, through MEF, the dialog window registered for a view model type. A static
 * catalog is built once from the calling and executing assemblies, plus the WPF application's
 * assembly when one is running. Assemblies added later affect every later lookup. Each GetDialog
 * call wraps that catalog in a short-lived factory, lists all IDialogWindow exports and returns
 * the first whose ViewDialogExportAttribute matches both type and name, or null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Dravevio.NextGenAP.Core.Interfaces;

namespace Dravevio.NextGenAP.Core.Factories
{
    public class ViewDialogFactory : IDisposable
    {
        private readonly Lazy<CompositionContainer> _container;
        private IEnumerable<Lazy<IDialogWindow>> _windows;
        private static AggregateCatalog _catalog;
        private IDialogWindow _dialog;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAdditionalAssembyToCatalog(Assembly assembly)
        {
            // The assembly goes into the shared catalog, so its windows become visible to every
            // later GetDialog call.
            _catalog.Catalogs.Add(new AssemblyCatalog(assembly));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ViewDialogFactory()
        {
            _catalog = new AggregateCatalog();
            _catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetCallingAssembly()));
            _catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            if (Application.Current != null)
            {
                _catalog.Catalogs.Add(new AssemblyCatalog(Application.Current.GetType().Assembly));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ViewDialogFactory(ComposablePartCatalog catalog)
        {
            // The container is built only on first use, over the catalog passed in.
            _container = new Lazy<CompositionContainer>(() => new CompositionContainer(catalog));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ViewDialogFactory(string directory)
        {
            _container = new Lazy<CompositionContainer>(() => new CompositionContainer(new DirectoryCatalog(directory)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDialogWindow GetDialogInternal(Type viewModelType, string name)
        {
            try
            {
                // Every IDialogWindow export is listed, whatever its attribute says.
                _windows = _container.Value.GetExports<IDialogWindow>();
            }
            catch(ReflectionTypeLoadException ex)
            {
                // The loader exceptions are read into a local, and the original exception is then
                // rethrown with its stack intact.
                var error = ex.LoaderExceptions;
                throw;
            }
            foreach (var window in _windows)
            {
                // Reading Value creates the window, so each window before the match is constructed
                // just to read its attributes.
                var attributes = (ViewDialogExportAttribute[])window.Value.GetType().GetCustomAttributes(typeof(ViewDialogExportAttribute), false);
                if (attributes.Length == 0)
                {
                    continue;
                }
                // Both parts must match exactly. GetDialog<MainVm>() with a null name picks
                // [ViewDialogExport(typeof(MainVm))] but skips one named "Edit".
                if (attributes.Any(atr => atr.GetViewModelType() == viewModelType && atr.GetContractName() == name))
                {
                    _dialog = window.Value;
                    return _dialog;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDialogWindow GetDialog<TViewModel>()
            where TViewModel : class
        {
            return GetDialog<TViewModel>(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDialogWindow GetDialog<TViewModel>(string name)
            where TViewModel : class
        {
            // The factory and its container are disposed as soon as the window has been returned.
            using (var factory = new ViewDialogFactory(_catalog))
            {
                return factory.GetDialogInternal(typeof(TViewModel), name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _container.Value.Dispose();
        }
    }
}
