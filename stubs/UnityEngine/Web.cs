/*
 * Stand-in for Unity's WWW and WWWForm: a real asynchronous HTTP request (System.Net.Http), GET,
 * or POST when there is a body or a form; a file:// address reads the file, as Unity's WWW does. isDone turns true when the request has ended; error then
 * holds the failure (transport error or HTTP status), text/bytes the body. texture is a blank
 * Texture2D with the image's size read from a PNG or JPEG header (8x8 for anything else, as
 * Unity gives for data it cannot decode). A coroutine that yields a WWW waits until it is done.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable, IYieldWait
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_isDone;
        private string m_error;
        private byte[] m_bytes;

        public WWW(string p_url) : this(p_url, null, null)
        {
        }

        public WWW(string p_url, WWWForm p_form) : this(p_url, p_form.data, p_form.headers)
        {
        }

        public WWW(string p_url, byte[] p_postData) : this(p_url, p_postData, null)
        {
        }

        public WWW(string p_url, byte[] p_postData, Dictionary<string, string> p_headers)
        {
            url = p_url;
            Task.Run(() => Send(p_url, p_postData, p_headers));
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return m_isDone; }
        }

        /// <summary>Null on success; the failure's text once done.</summary>
        public string error
        {
            get { return m_isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return m_isDone && m_bytes != null ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture each time, sized from the body's image header.</summary>
        public Texture2D texture
        {
            get
            {
                int width;
                int height;
                return ReadImageSize(bytes, out width, out height) ? new Texture2D(width, height) : new Texture2D(8, 8);
            }
        }

        bool IYieldWait.KeepWaiting
        {
            get { return !m_isDone; }
        }

        public void Dispose()
        {
            m_cancel.Cancel();
        }

        private async Task Send(string p_url, byte[] p_postData, Dictionary<string, string> p_headers)
        {
            try
            {
                Uri uri = new Uri(p_url);
                if (uri.IsFile)
                {
                    m_bytes = await System.IO.File.ReadAllBytesAsync(uri.LocalPath, m_cancel.Token);
                }
                else
                {
                    await SendHttp(uri, p_postData, p_headers);
                }
            }
            catch (Exception e)
            {
                m_error = e is OperationCanceledException && m_cancel.IsCancellationRequested ? "Aborted" : e.Message;
            }
            m_isDone = true;
        }

        private async Task SendHttp(Uri p_uri, byte[] p_postData, Dictionary<string, string> p_headers)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(p_postData == null ? HttpMethod.Get : HttpMethod.Post, p_uri))
            {
                if (p_postData != null)
                {
                    request.Content = new ByteArrayContent(p_postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (p_headers != null)
                {
                    foreach (KeyValuePair<string, string> header in p_headers)
                    {
                        if (request.Content != null && string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                        }
                        else if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
                    if (!response.IsSuccessStatusCode)
                    {
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
        }

        // PNG: the IHDR chunk right after the signature. JPEG: the first start-of-frame segment.
        private static bool ReadImageSize(byte[] p_data, out int p_width, out int p_height)
        {
            p_width = p_height = 0;
            if (p_data.Length >= 24 && p_data[0] == 0x89 && p_data[1] == 'P' && p_data[2] == 'N' && p_data[3] == 'G')
            {
                p_width = (p_data[16] << 24) | (p_data[17] << 16) | (p_data[18] << 8) | p_data[19];
                p_height = (p_data[20] << 24) | (p_data[21] << 16) | (p_data[22] << 8) | p_data[23];
                return p_width > 0 && p_height > 0;
            }
            if (p_data.Length >= 4 && p_data[0] == 0xFF && p_data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < p_data.Length && p_data[i] == 0xFF)
                {
                    byte marker = p_data[i + 1];
                    int length = (p_data[i + 2] << 8) | p_data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        p_height = (p_data[i + 5] << 8) | p_data[i + 6];
                        p_width = (p_data[i + 7] << 8) | p_data[i + 8];
                        return p_width > 0 && p_height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    /// <summary>Form fields sent url-encoded, as Unity sends a form without files.</summary>
    public class WWWForm
    {
        private readonly StringBuilder m_data = new StringBuilder();

        public void AddField(string p_fieldName, string p_value)
        {
            if (m_data.Length > 0)
            {
                m_data.Append('&');
            }
            m_data.Append(WebUtility.UrlEncode(p_fieldName)).Append('=').Append(WebUtility.UrlEncode(p_value));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(m_data.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
