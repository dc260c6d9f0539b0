/*
 * Reads and writes the Seacd record that CustomParameterStorage keeps on a Revit element; its
 * EntityJson text carries a serialized entity. Reads go through GetCustomParameter and
 * GetEntityStringKey, whose text GetEntitiyUid parses as a Guid and GetEntity<T> deserializes from
 * JSON. Writes go through SetEntity<T> to SetStringEntity, which loads the stored record before
 * overwriting it.
 */
using AlriDex.Revit;
using AlriDex.Revit.Model;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using AlriDex.Common;


namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    // ReSharper disable once InconsistentNaming
    public static class CustomParameterUtilities
    {
        public static CustomParameter GetCustomParameter(Autodesk.Revit.DB.Element element)
        {
            var customParameterStorage = new CustomParameterStorage();
            var customParameter = new CustomParameter();
            // The fresh CustomParameter is passed by ref, so it is what comes back unless
            // TryGetData replaces or fills it; the result of TryGetData is ignored.
            customParameterStorage.TryGetData(CustomParameterStorage.SystemReferenceKey.Seacd, element, ref customParameter);

            return customParameter;
        }



        public static string GetEntityStringKey(this Autodesk.Revit.DB.Element element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            var cp = GetCustomParameter(element);
            // A null element and a record that fails IsValid for this element both give an empty
            // string, never null.
            if (!cp.IsValid(element))
            {
                return string.Empty;
            }

            return cp.EntityJson;

        }

        public static Guid GetEntitiyUid(Autodesk.Revit.DB.Element element)
        {
            var key = GetEntityStringKey(element);

            var result = Guid.Empty;
            // Any parse failure, such as the empty string from GetEntityStringKey or JSON text
            // that is not in Guid format, is swallowed and Guid.Empty is returned.
            try
            {
                result = new Guid(key);
            }
            catch
            {
            }

            return result;
        }

        public static T GetEntity<T>(Autodesk.Revit.DB.Element element)
        {
            var key = GetEntityStringKey(element);
            return EntityBase.DeserializeJsonString<T>(key);
        }

        public static void SetEntity<T>(this Autodesk.Revit.DB.Element element, T entity)
        {
            var key = EntityBase.SerializeJson(entity, null);
            SetStringEntity(element, key);
        }

        public static void SetStringEntity(this Autodesk.Revit.DB.Element element, string entityJson)
        {
            var customParameterStorage = new CustomParameterStorage();
            var customParameter = new CustomParameter();
            // Loading the existing record first keeps everything else it holds; only Element and
            // EntityJson are replaced before it is written back.
            customParameterStorage.TryGetData(CustomParameterStorage.SystemReferenceKey.Seacd, element, ref customParameter);

            var eleKeys = SefrUtilities.GetElementKeySet(element);
            customParameter.Element = eleKeys;
            customParameter.EntityJson = entityJson;
            customParameterStorage.TrySetJsonMap(CustomParameterStorage.SystemReferenceKey.Seacd, element, customParameter);
        }

    }
}
