// Part of the stand-in for the Unity engine: the fields of a form to post. Its data is URL-encoded,
// or multipart when it holds binary data, with the matching Content-Type in its headers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        private readonly string boundary = Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>The value is sent as UTF-8 whatever the encoding asked for.</summary>
        public void AddField(string fieldName, string value, Encoding e)
        {
            // The argument e is ignored here. Unity turns the value into bytes with e.
            AddField(fieldName, value);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", Content().Headers.ContentType.ToString() } }; }
        }

        public byte[] data
        {
            get { return Content().ReadAsByteArrayAsync().Result; }
        }

        private HttpContent Content()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            var content = new MultipartFormDataContent(boundary);
            foreach (KeyValuePair<string, string> field in fields)
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            foreach (Tuple<string, byte[], string, string> file in files)
            {
                var part = new ByteArrayContent(file.Item2);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(file.Item4);
                content.Add(part, file.Item1, file.Item3);
            }
            return content;
        }
    }
}
