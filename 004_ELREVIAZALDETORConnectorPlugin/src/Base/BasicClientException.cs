/*
 * Exception types for HTTP client failures. A content-type mismatch keeps both the expected and
 * the received type. Response exceptions are split by status into not found, bad request,
 * forbidden and other, so a catch site can branch on the type, or on StatusCode for the last case.
 */
using System;
using System.Net;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public abstract class BasicClientException : ZALDETORException
	{
		public BasicClientException(string stMessage) : base(stMessage)
		{
		}
		public BasicClientException(string stMessage, Exception innerException) : base(stMessage, innerException)
		{
		}
	}

	public class WrongContentTypeException : BasicClientException
	{
		/// <summary>
		/// The message is built from a resource format with the expected type first and the
		/// received type second. Both raw values are also kept as properties.
		/// </summary>
		public WrongContentTypeException(string expectedType, string receivedType) : base(string.Format(Resources.HttpResponseWrongContentType, expectedType, receivedType))
		{
			ExpectedContentType = expectedType;
			ReceivedContentType = receivedType;
		}

		public string ExpectedContentType { get; private set; }
		public string ReceivedContentType { get; private set; }
	}

	public abstract class ZALDETORResponseException : BasicClientException
	{
		public ZALDETORResponseException(string stServerMessage) : base(stServerMessage) { }
	}

	public class ZALDETORNotFoundException : ZALDETORResponseException
	{
		public ZALDETORNotFoundException(string stServerMessage) : base(stServerMessage) { }
	}

	public class ZALDETORBadRequestException : ZALDETORResponseException
	{
		public ZALDETORBadRequestException(string stServerMessage) : base(stServerMessage) { }
	}

	public class ZaldetorForbiddenException : ZALDETORResponseException
	{
		public ZaldetorForbiddenException(string stMessage) : base(stMessage) { }
	}

	public class ZALDETORUnexpectedErrorException : ZALDETORResponseException
	{
		/// <summary>
		/// The enum formats by name. For example, NotFound with server text "x" gives "Status Code:
		/// NotFound", a newline, then "Response: x".
		/// </summary>
		public ZALDETORUnexpectedErrorException(HttpStatusCode statusCode, string stServerMessage) : base($"Status Code: {statusCode}\nResponse: {stServerMessage}")
		{
			StatusCode = statusCode;
		}
		public HttpStatusCode StatusCode { get; private set; }
	}
}
