/*
 * Builds a form-encoded POST to a server URL plus a method path, using chained AddField calls and
 * optional Basic authorization, and starts it as a Unity WWW request in Perform. After the request
 * finishes, IsSuccess parses the response text as JSON into a ServerResponse. It counts any
 * non-negative status code as success and stores the parsed response and its code. Until Perform
 * has been called, Error and Text return a fixed message instead of request data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Newtonsoft.Json;

public class ACEWWWRequestWrapper
{
    private WWW                           m_Www;
    private Hashtable                     m_Headers = new Hashtable();
    private WWWForm                       m_Form    = new WWWForm();

    private string                        m_ServerUrlAndMethodPath = string.Empty;

    public     ServerResponse             Response;
    public     StatusCode                 ResponseCode = StatusCode.ResponseBAD;

    public ACEWWWRequestWrapper(string serverUrl, string methodPath)
    {
        m_ServerUrlAndMethodPath = serverUrl + methodPath;
        // Every request therefore carries a field named _ in addition to the caller's fields.
        AddField("_", "_"); //To force a post request, even if no key/values are provided
    }

    public bool IsSuccess
    {
        get
        {
            var success = false;

            // A transport error returns false before parsing and leaves Response and ResponseCode
            // as they were.
            if (!string.IsNullOrEmpty(Error))
                return false;

            // Each read parses Text again; a failed parse yields null, which keeps the previous
            // ResponseCode and returns false.
            Response = ServerResponse.Create(Text);

            if ( Response != null )
            {
                // ResponseOK (0) and any positive code count as success; ResponseBAD (-1) and any
                // other negative code do not.
                success = ((int)Response.StatusCode) >= 0;
                ResponseCode = Response.StatusCode;
            }

            return success;
        }
    }

    public string Error
    {
        get
        {
            if (m_Www != null)
                return m_Www.error;
            return "You need to call Perform() before accessing this property!";
        }
    }

    public string Text
    {
        get
        {
            if (m_Www != null)
                return m_Www.text;
            return "You need to call Perform() before accessing this property!";
        }
    }

    public ACEWWWRequestWrapper AddField( string fieldName, bool value )
    {
        // Sent as "True" or "False", since bool.ToString capitalizes.
        m_Form.AddField(fieldName, value.ToString());
        return this;
    }

    public ACEWWWRequestWrapper AddField( string fieldName, long value )
    {
        m_Form.AddField(fieldName, value.ToString());
        return this;
    }

    public ACEWWWRequestWrapper AddField( string fieldName, int value )
    {
        m_Form.AddField(fieldName, value);
        return this;
    }

    public ACEWWWRequestWrapper AddField( string fieldName, string value )
    {
        // A null value adds no field at all rather than an empty one.
        if ( value == null )
            return this;

        m_Form.AddField(fieldName, value);
        return this;
    }

    public ACEWWWRequestWrapper AddField( string fieldName, string value, Encoding e )
    {
        if ( value == null )
            return this;

        m_Form.AddField(fieldName, value, e);
        return this;
    }

    public ACEWWWRequestWrapper AddFields( string fieldName, List<string> values )
    {
        if ( values == null )
            return this;

        foreach (var s in values)
        {
            // Each value goes under the same name with a [] suffix; for example, tags with "a" and
            // "b" adds tags[]=a and tags[]=b.
            m_Form.AddField( fieldName + "[]", s );
        }

        return this;
    }

    public ACEWWWRequestWrapper AddFields( string fieldName, string[] values )
    {
        if ( values == null )
            return this;

        foreach ( var s in values )
        {
            m_Form.AddField( fieldName + "[]", s );
        }

        return this;
    }

    public ACEWWWRequestWrapper SetAuth( long userID, string password )
    {
        // Builds an HTTP Basic header from "userID:password" in ASCII Base64, where non-ASCII
        // characters become '?'. For example, user 42 with password pw gives "Basic NDI6cHc=". A
        // second call overwrites the header.
        var auth = Convert.ToBase64String(Encoding.ASCII.GetBytes(userID + ":" + password));
        m_Headers["Authorization"] = "Basic " + auth;
        return this;
    }

    public WWW Perform()
    {
        // Each call creates a new WWW from the current form and headers and replaces the one that
        // Error and Text read.
        m_Www = new WWW(m_ServerUrlAndMethodPath, m_Form.data, m_Headers);
        return m_Www;
    }

    public enum StatusCode
    {
        ResponseBAD = -1,
        ResponseOK  = 0
    }

    public class ServerResponse
    {
        public StatusCode   StatusCode      { get; set; }
        public string       Message         { get; set; }
        public string       ErrorMessage    { get; set; }

        static public ServerResponse Create( string response )
        {
            try
            {
                // Only JsonException is caught; on that failure the raw text is logged and null is
                // returned.
                return JsonConvert.DeserializeObject<ServerResponse>( response );
            }
            catch (JsonException e)
            {
                Debug.Log("Failed to create ServerResponse from: " + response + "! e.Message: " + e.Message);
                return null;
            }
        }
    }
}
