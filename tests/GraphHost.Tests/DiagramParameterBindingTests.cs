/*
 * Tests the GraphHost Utils helpers that find a drive parameter by group index and parameter index
 * in a data context's DataSource.GroupList. Drive-side interfaces come from Fake<T>, a RealProxy
 * that keeps property values in a dictionary and records other calls there too. Group and Drive
 * build a parameter source from Parameter view models, and each test reads the dictionaries to see
 * what Utils set or called. A lookup that fails at any step gives an empty path and a null
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Dravevio.GraphHost.Controls;
using Xunit;

namespace GraphHost.Tests
{
    public class DiagramParameterBindingTests
    {
        // A drive-side object (parameter, group, source) whose properties are plain values.
        class Fake<T> : RealProxy
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public Fake() : base(typeof(T)) { }
            public T Object => (T)GetTransparentProxy();
            /// <summary>
            /// Setters store under the property name without "set_", getters read that entry, and
            /// any other method is recorded under its own name with its first argument, or true if
            /// it takes none.
            /// </summary>
            public override IMessage Invoke(IMessage m)
            {
                var call = (IMethodCallMessage)m;
                var method = (System.Reflection.MethodInfo)call.MethodBase;
                object result = null;
                if (method.Name.StartsWith("set_")) Values[method.Name.Substring(4)] = call.Args[0];
                else if (method.Name.StartsWith("get_")) Values.TryGetValue(method.Name.Substring(4), out result);
                else Values[method.Name] = call.Args.Length > 0 ? call.Args[0] : true;
                // A value-type getter with nothing stored returns its default, such as 0 or false,
                // instead of null.
                if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                    result = Activator.CreateInstance(method.ReturnType);
                return new ReturnMessage(result, null, 0, null, call);
            }
        }

        class Parameter : ParameterViewModel
        {
            public readonly Fake<IDriveParameter> Drive = new Fake<IDriveParameter>();
            /// <summary>
            /// The index is stored on the proxied drive parameter, which becomes the view model's
            /// Parameter.
            /// </summary>
            public Parameter(int index) { Drive.Values["Index"] = index; Parameter = Drive.Object; }
            public override BitPointer NewParameterPointer() => null;
            public override BitPointer NewParameterPointer(uint value) => null;
        }

        class Window : IGraphHostDataContext
        {
            public IDriveParameterSource DataSource { get; set; }
            public ICommand NavigationCommand => null;
        }

        static Fake<IDriveParameterGroup> Group(int index, params Parameter[] parameters)
        {
            var group = new Fake<IDriveParameterGroup>();
            group.Values["Index"] = index;
            group.Values["ParameterList"] = new ObservableCollection<ParameterViewModel>(parameters);
            return group;
        }

        static Window Drive(params Fake<IDriveParameterGroup>[] groups)
        {
            var source = new Fake<IDriveParameterSource>();
            var list = new ObservableCollection<IDriveParameterGroup>();
            foreach (var group in groups) list.Add(group.Object);
            source.Values["GroupList"] = list;
            return new Window { DataSource = source.Object };
        }

        [Fact]
        public void ControlsParameterResolvesToItsPlaceInTheWindowsDriveSource()
        {
            var speed = new Parameter(7);
            var group = Group(5, new Parameter(2), speed);
            // Group 3 also holds a parameter 7, so the lookup has to match group index 5 first;
            // that group sits at list position 1, and speed at position 1 inside it.
            var window = Drive(Group(3, new Parameter(7)), group);

            // The path uses positions in the lists, not the group and parameter indexes.
            Assert.Equal("DataSource.GroupList[1].ParameterList[1]", Utils.GetDravevioParameterPath(5, 7, window));
            Assert.Same(speed, Utils.GetDravevioParameter(5, 7, window));
            // The lookup gave false to the group's LoadParameters.
            Assert.Equal(false, group.Values["LoadParameters"]);
        }

        [Theory]
        [InlineData(false, 5, 7)]  // no data context
        [InlineData(true, 5, 7)]   // no drive source
        [InlineData(true, 4, 7)]   // no such group
        [InlineData(true, 5, 8)]   // no such parameter in the group
        public void UnresolvedParameterGivesNoBinding(bool hasContext, int group, int index)
        {
            // For group 5 and index 7 the window has no DataSource; the other cases have a drive
            // holding only group 5 with parameter 7 and ask for one that is absent. With
            // hasContext false, a null context is passed.
            var window = group == 5 && index == 7 ? new Window() : Drive(Group(5, new Parameter(7)));
            var context = hasContext ? window : null;

            Assert.Equal(string.Empty, Utils.GetDravevioParameterPath(group, index, context));
            Assert.Null(Utils.GetDravevioParameter(group, index, context));
        }

        [Theory]
        [InlineData("ContChanging", true)]
        [InlineData("IsSignal", true)]
        [InlineData("ReadOnly", false)]
        public void OnlyChangingValuesAndSignalsFollowTheDrive(string kind, bool followed)
        {
            var parameter = new Parameter(7);
            parameter.Drive.Values[kind] = true;

            // Auto update is switched on for parameter 7 of group 5.
            Utils.SetDravevioParameterAutoUpdate(5, 7, Drive(Group(5, parameter)), true);

            // Online is recorded as true only for ContChanging or IsSignal; a ReadOnly parameter
            // leaves it unset.
            Assert.Equal(followed, parameter.Drive.Values.TryGetValue("Online", out var online) && (bool)online);
        }
    }
}
