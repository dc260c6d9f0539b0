using System;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// Holds the parameter value directly but refers to the unit map only by Guid.
    /// </summary>
    public interface IParameterMap
    {
        /// <summary>
        /// パラメータマップのIDを返します。
        /// </summary>
        Guid Uid { get; }
        /// <summary>
        /// パラメータ値を返します。
        /// </summary>
        IParameterValue ParameterValue { get; }
        /// <summary>
        /// パラメータの単位マップのIDを返します。
        /// </summary>
        Guid UnitUid { get; }
    }
}
