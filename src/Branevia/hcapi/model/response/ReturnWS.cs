/*
 * Web-service result that holds a success flag, an Error built from an ErrorType and an optional
 * data payload. The typed constructors derive success from the error type instead of taking it as
 * an argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.hcapi.model.response
{
    public class ReturnWS
    {
        public bool success;
        public Error error;
        public object data;

        public ReturnWS() { }

        public ReturnWS(ErrorType errorType)
        {
            error = new Error(errorType);
            data = null;
            BuildSuccess(errorType);
        }

        public ReturnWS(ErrorType errorType, Dictionary<String, string> data)
        {
            error = new Error(errorType);
            this.data = data;
            BuildSuccess(errorType);
        }

        public void BuildSuccess(ErrorType errorType)
        {
            // Success is true only when the error type's id equals 0, and any other id marks a
            // failure.
            if (errorType.id.Equals(0))
                success = true;
            else
                success = false;

        }

    }
}
