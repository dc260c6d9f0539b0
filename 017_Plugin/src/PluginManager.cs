/*
 * Keeps named registries of plugin instances, loads PluginBase subclasses from assemblies or
 * single types, and dispatches calls to them in ascending ExecutionOrder. Dispatch runs a fixed
 * hook, a method found by name, or a bool Can... vote; the last two go through ExecMethod, which
 * adjusts the argument count, raises the events and turns failures into default values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AlriDex.Common
{
    public class PluginManager
    {

        /// <summary>
        /// Returns null rather than throwing for an id that has no registered manager.
        /// </summary>
        public static PluginManager Get(string id = "")
        {
            if (!PluginManagers.ContainsKey(id))
                return default(PluginManager);
            return PluginManagers[id];
        }

        public static PluginManager Current { get => Get(); }

        public string Id { get; protected set; }

        public static Dictionary<string, PluginManager> PluginManagers { get; private set; } = new Dictionary<string, PluginManager>();

        /// <summary>
        /// The new instance is not stored here; its constructor adds it to PluginManagers under the
        /// empty id, which is what Current returns.
        /// </summary>
        static PluginManager() => new PluginManager();

        /// <summary>
        /// Keyed by concrete type, so each plugin class has at most one instance; loading the same
        /// class again replaces the earlier object.
        /// </summary>
        public Dictionary<Type, PluginBase> Plugins { get; set; } = new Dictionary<Type, PluginBase>();


        public PluginManager(string id = "")
        {
            Id = id;
            // Registration happens in the constructor, so creating a second manager with an
            // existing id silently replaces the first in the registry, including the default one
            // under the empty id.
            PluginManagers[Id] = this;
        }

        /// <summary>
        /// 加载指定目录下的所有实现了 PluginBase 的类到对象集合中
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type">指定加载的类型，null代表不限制</param>
        public void LoadPluginAssemblyInDirectory(string path, Type type = null)
        {
            if (!Directory.Exists(path))
                return;
            // Searches subfolders too; GetExtension keeps the dot and the comparison is
            // case-sensitive, so "a.dll" matches but "a.DLL" does not.
            var dllFiles = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories)
                                    .Where(file =>
                                    {
                                        string[] extensions = new string[] { ".dll", ".exe" };
                                        return extensions.Any(ext => ext == Path.GetExtension(file));
                                    });
            foreach (var dll in dllFiles)
                LoadPluginAssembly(dll, type);
        }

        public void LoadPluginAssembly(string path, Type type = null)
        {
            type = type ?? typeof(PluginBase);
            try
            {
                // LoadFile throws for files that are not .NET assemblies, such as native
                // executables; the outer catch then skips the whole file.
                var assembly = Assembly.LoadFile(path);
                if (assembly == null)
                    return;

                // A class qualifies only if it is public, concrete and assignable both to the
                // requested filter type and to PluginBase, so passing an unrelated filter type
                // loads nothing.
                var types = assembly.GetTypes().Where(t => t.IsClass && t.IsPublic && !t.IsAbstract && type.IsAssignableFrom(t) && typeof(PluginBase).IsAssignableFrom(t));
                foreach (var t in types)
                {
                    try
                    {
                        // Classes without a public parameterless constructor yield null here and
                        // are skipped without an error.
                        var pluginObj = t.GetConstructor(Type.EmptyTypes)?.Invoke(new object[] { }) as PluginBase;
                        if (pluginObj != null && !pluginObj.IsIgnore)
                            Plugins[t] = pluginObj;
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtility.DebugException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
        }

        public void LoadPluginType(Type type = null)
        {
            if (type == null)
                return;
            try
            {
                var pluginObj = type.GetConstructor(Type.EmptyTypes)?.Invoke(new object[] { }) as PluginBase;
                if (pluginObj != null && !pluginObj.IsIgnore)
                    Plugins[type] = pluginObj;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
        }

        /// <summary>
        /// 调用启动之前的方法
        /// </summary>
        public void CallOnStartup(object application = null, params object[] args)
        {
            // OrderBy is stable, so plugins with equal ExecutionOrder, such as two at the default
            // 5000, run in dictionary enumeration order; an exception is logged and the loop
            // continues.
            foreach (var pluginInstance in Plugins.OrderBy(i => i.Value.ExecutionOrder))
            {
                try
                {
                    pluginInstance.Value.OnStartup(application, args);
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// 调用启动之后的方法
        /// </summary>
        public void CallOnStartuped(object application = null, params object[] args)
        {
            foreach (var pluginInstance in Plugins.OrderBy(i => i.Value.ExecutionOrder))
            {
                try
                {
                    pluginInstance.Value.OnStartuped(application, args);
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// 调用退出时的方法
        /// </summary>
        public void CallOnExit(object application = null, params object[] args)
        {
            foreach (var pluginInstance in Plugins.OrderBy(i => i.Value.ExecutionOrder))
            {
                try
                {
                    pluginInstance.Value.OnExit(application, args);
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Plugins without the named method are skipped because ExecMethod returns null for them;
        /// lookup exceptions, such as an ambiguous overload, are caught here per plugin.
        /// </summary>
        public void CallMethod(string methodName, params object[] args)
        {
            foreach (var pluginInstance in Plugins.OrderBy(i => i.Value.ExecutionOrder))
            {
                try
                {
                    ExecMethod(pluginInstance, methodName, args);
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                    continue;
                }
            }
        }

        /// <summary>
        /// 调用是否可以执行
        /// </summary>
        public bool CallCanExecute(MethodBase calledMethod = null, params object[] args)
        {
            try
            {
                // Frame 1 is the method that called this overload. Example: a call from
                // Editor.Save builds CanEditor_Save, and one from Editor's constructor builds
                // CanEditor_Editor.
                var mBase = calledMethod ?? new StackTrace(false).GetFrame(1).GetMethod();
                var methodName = mBase.Name == ".ctor" ? mBase.DeclaringType.Name : mBase.Name;
                var cceMethodName = $"Can{mBase.DeclaringType.Name}_{methodName}";
                return CallCanExecute(cceMethodName, args);
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }
            return true;
        }

        public bool CallCanExecute(string methodName, params object[] args)
        {
            foreach (var pluginInstance in Plugins.OrderBy(i => i.Value.ExecutionOrder))
            {
                try
                {
                    // Candidates need a bool return and at least as many parameters as arguments
                    // supplied; ExecMethod pads the rest with null.
                    foreach (var method in pluginInstance.Key.GetMethods().Where(m => m.Name == methodName && m.ReturnType == typeof(bool) && m.GetParameters().Count() >= args.Count()))
                    {
                        try
                        {
                            // The first bool result, across plugins in ExecutionOrder, decides; a
                            // cancelled or failed call yields null and the search goes on. With no
                            // answer the result is true.
                            if (ExecMethod(method, pluginInstance.Value, args) is bool isSuccess)
                                return isSuccess;
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtility.DebugException(ex);
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionUtility.DebugException(ex);
                    continue;
                }
            }
            return true;
        }

        public object ExecMethod(KeyValuePair<Type, PluginBase> pluginInstance, string methodName, params object[] args)
        {
            var pluginType = pluginInstance.Key;
            Type[] argTypes = args.Select(arg => arg?.GetType() ?? typeof(object)).ToArray();
            // When no overload matches the argument types exactly, the name-only lookup takes the
            // single method with that name; it throws if several overloads exist.
            var method = pluginType.GetMethod(methodName, argTypes) ?? pluginType.GetMethod(methodName);
            if (method == null)
                return null;
            return ExecMethod(method, pluginInstance.Value, args);
        }

        public delegate void OnMethodExecutedEventHandler(object sender, object result, object[] args = null);
        public delegate void OnMethodExecutingEventHandler(object sender, CancelEventArgs e, object[] args = null);
        public delegate void OnMethodThrowExceptionEventHandler(object sender, Exception ex, object[] args = null);

        /// <summary>
        /// Handlers receive the MethodInfo as sender, not this manager, along with the padded
        /// argument array.
        /// </summary>
        public event OnMethodExecutingEventHandler OnMethodExecuting;
        public event OnMethodExecutedEventHandler OnMethodExecuted;
        public event OnMethodThrowExceptionEventHandler OnMethodThrowException;

        public object ExecMethod(MethodInfo method, object instance, params object[] args)
        {
            return ExecMethod<object>(method, instance, args);
        }

        public T ExecMethod<T>(MethodInfo method, object instance, params object[] args)
        {
            try
            {
                if (method == null)
                {
                    return default(T);
                }


                var paraCounts = method.GetParameters().Count();
                // Array.Resize pads with null or drops extra arguments: a three-parameter method
                // called with one argument gets [a, null, null].
                if (args.Length != paraCounts)
                    Array.Resize(ref args, paraCounts);

                if (OnMethodExecuting != null)
                {
                    var e = new CancelEventArgs(false);
                    OnMethodExecuting?.Invoke(method, e, args);
                    if (e.Cancel)
                        return default(T);
                }

                var result = method.Invoke(instance, args);

                OnMethodExecuted?.Invoke(method, result, args);

                return (T)result;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                // Invoke wraps a plugin's exception in TargetInvocationException, so
                // InnerException is the plugin's own error; for errors raised here it can be null.
                OnMethodThrowException?.Invoke(method, ex?.InnerException, args);
                return default(T);
            }
        }
    }
}
