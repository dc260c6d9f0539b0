/*
 * Base class for plugins: PluginManager builds each subclass through its public parameterless
 * constructor, stores it by type, and calls the lifecycle hooks in ascending ExecutionOrder. Every
 * hook is virtual and returns PluginResult.Succeeded by default, so a plugin overrides only the
 * events it handles, and the application object and extra arguments pass through untouched.
 */
using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 基础插件对象
    /// </summary>
    public class PluginBase
    {
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Read right after construction: when true the manager discards the new instance, so it
        /// must be set in the constructor or initializer to take effect.
        /// </summary>
        public bool IsIgnore { get; set; }

        /// <summary>
        /// 100~200	位于前置的执行顺序
        /// 4000~6000	位于 中间的执行顺序
        /// 9800~9999	位于后置的执行顺序
        /// </summary>
        public int ExecutionOrder { get; set; } = 5000;

        public string Version { get; set; }

        /// <summary>
        /// 程序初始化之前触发
        /// </summary>
        public virtual PluginResult OnStartup(object application = null, params object[] args)
        {
            // CallOnStartup, CallOnStartuped and CallOnExit discard the returned value, so a
            // result such as Cancel stops nothing there; it only matters to callers that invoke
            // the hook directly.
            return PluginResult.Succeeded;
        }

        /// <summary>
        /// 程序初始化之后触发
        /// </summary>
        public virtual PluginResult OnStartuped(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 程序退出之前触发
        /// </summary>
        public virtual PluginResult OnExit(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }

        /// <summary>
        /// 程序主界面关闭之前触发
        /// </summary>
        public virtual PluginResult OnMainViewClosing(object application = null, params object[] args)
        {
            // Hooks beyond startup and exit have no dedicated Call method; they are reached
            // through CallMethod by name, e.g. CallMethod("OnViewInit", app), where the name-only
            // lookup finds the hook and ExecMethod pads the missing args parameter with null.
            return PluginResult.Succeeded;
        }

        /// <summary>
        /// 程序主界面关闭之后触发
        /// </summary>
        public virtual PluginResult OnMainViewClosed(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }

        /// <summary>
        /// 程序主界面初始化之后触发
        /// </summary>
        public virtual PluginResult OnMainViewInit(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 程序主界面Ribbon已经创建
        /// </summary>
        public virtual PluginResult OnMainViewRibbonCreated(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 窗体即将关闭
        /// </summary>
        public virtual PluginResult OnViewClosing(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 窗体已关闭
        /// </summary>
        public virtual PluginResult OnViewClosed(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 窗体初始化完成
        /// </summary>
        public virtual PluginResult OnViewInit(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
        /// <summary>
        /// 窗体即将创建
        /// </summary>
        public virtual PluginResult OnViewCreating(object application = null, params object[] args)
        {
            return PluginResult.Succeeded;
        }
    }
}
