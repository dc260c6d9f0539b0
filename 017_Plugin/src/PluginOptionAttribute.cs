/*
 * Attribute carrying a plugin's name, execution order, description and ignore flag; ExecutionOrder
 * defaults to 5000 whether set by property or constructor. With no AttributeUsage, it can be
 * placed once on any target.
 */
using System;

namespace AlriDex.Common
{
    public class PluginOptionAttribute : Attribute
    {
        public string Name { get; set; }

        /// <summary>
        /// 100~200	位于前置的执行顺序
        /// 4000~6000 位于 中间的执行顺序
        /// 9800~9999	位于后置的执行顺序
        /// </summary>
        public int ExecutionOrder { get; set; } = 5000;

        public string Description { get; set; }

        public bool IsIgnore { get; set; }
        public PluginOptionAttribute(string name = null, 
                                     int executionOrder = 5000, 
                                     string description = null, 
                                     bool isIgnore = false) 
            => (Name, ExecutionOrder, Description, IsIgnore) = (name, executionOrder, description, isIgnore);

        /// <summary>
        /// Shorthand for [PluginOption(100)], leaving the name and description null and the plugin
        /// not ignored.
        /// </summary>
        public PluginOptionAttribute(int executionOrder) : this(null, executionOrder, null, false) { }
    }
}
