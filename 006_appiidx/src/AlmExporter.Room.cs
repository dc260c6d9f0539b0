/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 414

namespace Belnedex.AlmFileAccess
{
    public class AlmExporterRoom
    {
        public AlmExporterRoom()
        {
        }

    }
}
