/*
 * Defines an empty internal request base type, and a request class derived from it that keeps the
 * device connection passed to its constructor.
 */
using System;
using RunModule;
using RunModule.Protocol;

namespace SolsaRio.Requests
{
    internal class RequestBase
    {
        public RequestBase()
        {

        }
    }

    internal class SingleRequest : RequestBase
    {
        IDeviceConnection _connection;
        public SingleRequest(IDeviceConnection connection)
        {
            _connection = connection;
        }

        public ICmdResponce Remove(UInt16 fileId)
        {
            return null;
        }

        public ICmdResponce Write<T>(UInt16 fileId, params T[] configObjects)
        {
            return null;
        }

    }
}
