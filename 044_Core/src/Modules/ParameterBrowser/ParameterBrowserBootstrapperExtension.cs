/*
 * Registers the parameter browser's view models, views, user-set services, parameter sources and
 * request handlers with the Unity container during Prism bootstrapper initialization, so later
 * resolves can construct them. Most entries map an interface or type to a class with Unity's
 * default transient lifetime. Several interfaces get more than one mapping, each under its own
 * name, and callers pick one by that name. Only the virtual user sets manager is registered with a
 * shared lifetime.
 */
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.GroupsAndParameters;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.UserSets.Providers;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.ParameterBrowser
{
    internal class ParameterBrowserBootstrapperExtension :
        UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            // Runs the base extension's initialization before this module adds its own mappings.
            base.Initialize();

            // These two view models are registered under their class names, so they are resolved
            // by those names and a new instance is built on each resolve.
            this.Container.RegisterType(typeof(DriveParameterBrowserViewModel), nameof(DriveParameterBrowserViewModel));
            this.Container.RegisterType(typeof(BaseParameterBrowserViewModel), nameof(BaseParameterBrowserViewModel));

            // The same view class is also mapped, without a name, to IParameterBrowserView further
            // down; each of the two registrations yields a separate instance.
            Container.RegisterType<IView, ParameterBrowserView_V2>(nameof(ParameterBrowserView_V2));

            Container.RegisterType<IGroupsAndParametersHandlerFactory, GroupsAndParametersHandlerFactory>();
            Container.RegisterType<IParameterColumnCreator, ParameterColumnCreator>();
            Container.RegisterType<ICustomDisplayFormatTypeConverter, CustomDisplayFormatTypeConverter>();
            Container.RegisterType<IParameterBrowserStateFactory, ParameterBrowserStateFactory>();

            this.Container.RegisterType<IParametersCopier, ParametersCopier>();

            Container.RegisterType<IUserSetLimiter, UserSetLimiter>();

            Container.RegisterType<IParameterBrowserView, ParameterBrowserView_V2>();
            // This is the first of three named repository view model mappings; the offline and
            // empty variants are registered below under their own class names.
            Container.RegisterType<IUserSetRepositoryViewModel, OnlineUserSetsRepositoryViewModel>(nameof(OnlineUserSetsRepositoryViewModel));
            Container.RegisterType<IAddNewUserSetViewModel, AddNewUserSetViewModel>();
            Container.RegisterType<IAddNewUserSetWindowProvider, AddNewUserSetWindowProvider>();
            Container.RegisterType<IRemoveUserSetsViewModel, RemoveUserSetsViewModel>();
            Container.RegisterType<IRemoveUserSetsProvider, RemoveUserSetsProvider>();
            Container.RegisterType<IOfflineUserSetViewModel, OfflineUserSetViewModel>();
            Container.RegisterType<IOnlineUserSetViewModel, OnlineUserSetMenuViewModel>();
            // Offline and online parameter sources share one interface and are told apart only by
            // these registration names.
            Container.RegisterType<IUserSetParametersSource, OfflineUserSetParametersSource>(nameof(OfflineUserSetParametersSource));
            Container.RegisterType<IUserSetParametersSource, OnlineUserSetParametersSource>(nameof(OnlineUserSetParametersSource));

            Container.RegisterType<ICopyParametersViewModel, CopyParametersViewModel>();
            Container.RegisterType<ICopyParametersWindowProvider, CopyParametersWindowProvider>();

            Container.RegisterType<IUserSetRepositoryViewModel, OfflineUserSetsRepositoryViewModel>(nameof(OfflineUserSetsRepositoryViewModel));
            Container.RegisterType<IUserSetRepositoryViewModel, EmptyUserSetsRepositoryViewModel>(nameof(EmptyUserSetsRepositoryViewModel));

            // ContainerControlledLifetimeManager makes this one instance per container, so every
            // consumer sees the same virtual user set state.
            Container.RegisterType<IVirtualUserSetsManager, VirtualUserSetsManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IVirtualDriveInstancesManager, VirtualDriveInstancesManager>();

            // Three named master parameter sources (offline, online, empty) share this interface
            // and are keyed by class name.
            Container.RegisterType<IMasterParametersSource, OfflineMasterParameterSource>(nameof(OfflineMasterParameterSource));
            Container.RegisterType<IMasterParametersSource, OnlineMasterParameterSource>(nameof(OnlineMasterParameterSource));
            Container.RegisterType<IMasterParametersSource, EmptyMasterParameterSource>(nameof(EmptyMasterParameterSource));
            Container.RegisterType<IUserSetModifiedStateTracker, UserSetModifiedStateTracker>();
            Container.RegisterType<IUserSetsRepositoryFactory, UserSetsRepositoryFactory>();
            Container.RegisterType<IMasterParametersSourceFactory, MasterParametersSourceFactory>();
            Container.RegisterType<IUserSetsParametersSourceFactory, UserSetsParametersSourceFactory>();
            // Handler keys are the UserSetRequest member names, so Run is stored as "Run";
            // renaming an enum member changes the key a handler is found by.
            Container.RegisterType<IRequestHandler, RunRequestHandler>(UserSetRequest.Run.ToString());
            Container.RegisterType<IRequestHandler, DisableRequestHandler>(UserSetRequest.Disable.ToString());
            Container.RegisterType<IRequestHandler, EnableRequestHandler>(UserSetRequest.Enable.ToString());
            Container.RegisterType<IUserSetFlowInteractor, UserSetFlowInteractor>();
            Container.RegisterType<IRequestsRegistry, RequestsRegistry>();
            Container.RegisterType<IUserSetsConfigurationReader, UserSetsConfigurationReader>();
        }
    }
}
