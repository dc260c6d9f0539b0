/*
 * Collects exceptions under named managers instead of letting them escape. An ExceptionManager
 * registers itself by id in a static dictionary and owns ExceptionContainer objects; each
 * container is identified by a name plus a group name and holds key and exception pairs.
 * ExceptionManager.Try runs an action and, on failure, records the exception in the matching
 * container, notifies an INotificator and logs it. CreateMessage and CreateGroupMessage later turn
 * the recorded entries into text, and the Crear methods remove containers. When no manager is
 * passed, the static CurrentExceptionManager and CurrentGroupName are used.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriDex.Common
{
    public class ExceptionContainer
    {
        public string Name { get; protected set; }
        public string GroupName { get; protected set; }
        /// <summary>
        /// Entries are kept in the order they were recorded, and the same key can appear more than
        /// once.
        /// </summary>
        public List<KeyValuePair<object, Exception>> Exceptions = new List<KeyValuePair<object, Exception>>();
        public ExceptionContainer(string name = "", string groupName = "")
        {
            Name = name;
            GroupName = groupName;
        }
    }

    public partial class ExceptionManager
    {
        public string Id { get; protected set; }
        public static Dictionary<string, ExceptionManager> ExceptionManagers { get; set; } = new Dictionary<string, ExceptionManager>();

        public static ExceptionManager Get(string id = "")
        {
            // An id that no constructor has registered yields null instead of throwing.
            if (!ExceptionManagers.ContainsKey(id))
            {
                return null;
            }
            return ExceptionManagers[id];
        }
        public static string CurrentGroupName { get; set; }
        public static ExceptionManager CurrentExceptionManager { get; set; }

        public List<ExceptionContainer> ExceptionContainers { get; set; } = new List<ExceptionContainer>();
        public INotificator Notificator { get; set; }

        public ExceptionManager(string id = "")
        {
            Id = id;
            // Registration uses the indexer, so a second manager with the same id replaces the
            // first; the constructor does not set CurrentExceptionManager.
            ExceptionManagers[Id] = this;
        }

        public static bool Try(ILog logger, string containerName, object key, Action action, Func<object, object> keyCreator = null, INotificator notificator = null)
        {
            return Try(logger, CurrentGroupName, containerName, key, action, keyCreator, CurrentExceptionManager, notificator);
        }
        public static bool Try(ILog logger, string groupName, string containerName, object key, Action action, Func<object, object> keyCreator = null, ExceptionManager exceptionManager = null, INotificator notificator = null)
        {
            var currentEm = exceptionManager ?? ExceptionManager.CurrentExceptionManager;
            // With no manager, the exception is only logged under the raw key, and false is still
            // returned.
            if (currentEm == null)
            {
                try
                {
                    action?.Invoke();
                    return true;
                }
                catch (Exception ex)
                {
                    logger?.Error(key, ex);
                    return false;
                }
            }
            try
            {
                action?.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    // Containers match on both name and group, so the same container name under
                    // another group gets a separate container, created on first failure.
                    var container = currentEm.ExceptionContainers.Where(ec => ec.Name == containerName && ec.GroupName == groupName).FirstOrDefault();
                    if (container == null)
                    {
                        container = new ExceptionContainer(containerName, groupName);
                        currentEm.ExceptionContainers.Add(container);
                    }

                    // The converted key is what gets stored, shown and logged, while the
                    // notification's Tag keeps the original key.
                    var convertedKey = (keyCreator ?? ReflectionUtility.CreateKey).Invoke(key);

                    container.Exceptions.Add(new KeyValuePair<object, Exception>(convertedKey, ex));
                    INotificator ifr = notificator ?? currentEm.Notificator;
                    // Message casts the converted key to string; if this step or any later one
                    // throws, the rest of the notification and logging is skipped, but the
                    // exception is already in the container and false is still returned.
                    ifr?.Notify(new Notification() { Type = NotificationType.Error, Tag = key, Message = (string)convertedKey, Content = ex });
                    logger?.Error(convertedKey, ex);
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public static string CreateMessage(string groupName, string containerName, string format = "{0}:{1}\r\n", ExceptionManager exceptionManager = null)
        {
            var currentEm = exceptionManager ?? CurrentExceptionManager;
            if (currentEm == null)
            {
                return string.Empty;
            }
            try
            {
                var container = currentEm.ExceptionContainers.Where(ec => ec.Name == containerName && ec.GroupName == groupName).FirstOrDefault();
                if (container == null)
                {
                    return string.Empty;
                }
                var result = string.Empty;
                foreach (var kvp in container.Exceptions)
                {
                    // Each recorded entry adds one line; with the default format, key "A1" and
                    // message "bad" give "A1:bad" followed by CRLF.
                    result = result + string.Format(format, kvp.Key.ToString(), kvp.Value?.Message);
                }
                return result;
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        public static string CreateGroupMessage(string groupName, string format = "{0}\r\n", ExceptionManager exceptionManager = null)
        {
            var currentEm = exceptionManager ?? ExceptionManager.CurrentExceptionManager;
            if (currentEm == null)
            {
                return string.Empty;
            }
            try
            {
                // DefaultGroupSearchCondition matches every container whose group name contains
                // groupName as a substring, and Distinct keeps each key once even if it failed in
                // several containers.
                var container = currentEm.ExceptionContainers.Where(ec => DefaultGroupSearchCondition(ec, groupName)).SelectMany(ec => ec.Exceptions).Select(ec => ec.Key).Distinct();
                if (container == null)
                {
                    return null;
                }
                // Because the result starts as null, the method returns null rather than an empty
                // string when no key matched.
                string result = null;
                foreach (var kvp in container)
                {
                    result = result + string.Format(format, kvp.ToString());
                }
                return result;
            }
            catch (Exception)
            {
            }
            return null;
        }
        public static void CrearExceptionByGroup(string groupName, ExceptionManager exceptionManager = null)
        {
            var currentEm = exceptionManager ?? ExceptionManager.CurrentExceptionManager;
            if (currentEm == null)
            {
                return;
            }
            // Removes the same substring-matched containers that CreateGroupMessage reads.
            currentEm.ExceptionContainers.RemoveAll(ec => DefaultGroupSearchCondition(ec, groupName));
        }
        public static void CrearExceptionByContainerName(string containerName, ExceptionManager exceptionManager = null)
        {
            var currentEm = exceptionManager ?? CurrentExceptionManager;
            if (currentEm == null)
            {
                return;
            }
            // Matches on container name alone, across all groups.
            currentEm.ExceptionContainers.RemoveAll(ec => ec.Name == containerName);
        }

        public static bool DefaultGroupSearchCondition(ExceptionContainer ec, string groupName, string reg = null)
        {
            if (ec == null)
            {
                return false;
            }
            // A non-empty reg makes this false for every container, and an empty groupName is
            // contained in every group name, so it matches all containers whose group is not null.
            return string.IsNullOrEmpty(reg) && ec.GroupName != null && ec.GroupName.Contains(groupName);
        }
        public static bool GroupSearchCondition(ExceptionContainer ec, string groupName, object conditon = null)
        {
            if (ec == null)
            {
                return false;
            }
            return ec.GroupName != null && ec.GroupName.Contains(groupName);
        }

        public void Notify(Notification notification)
        {
            Notificator?.Notify(notification);
        }
    }
}
