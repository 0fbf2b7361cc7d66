// Stand-in for Aliyun.Acs.Core.Exceptions of the Aliyun .NET SDK: a request the service refused (ClientException) or failed (ServerException).
using System;

namespace Aliyun.Acs.Core.Exceptions
{
    public class ClientException : Exception
    {
        public string ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public string RequestId { get; set; }

        public ClientException(string errorCode, string errorMessage) : base(errorCode + " : " + errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }

    public class ServerException : ClientException
    {
        public ServerException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }
}
