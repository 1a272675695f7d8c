// Stand-in for the school-directory web service that Service.GetURLs asks: answers a Search with the
// schools of a data file (schools.json) whose app is asked for, filtered by code or part of the name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MilaLia.Core.Extensions;
using ServiceStack.Text;
using StudentSender.Host;
using static StudentSender.Service;

namespace StudentSender.Directory
{
    public static class SchoolDirectory
    {
        public static HttpListener Start(string dataFile, string url)
        {
            var schools = JsonSerializer.DeserializeFromString<List<Response.School>>(File.ReadAllText(dataFile));
            return Http.Serve(url, (request, body) =>
            {
                var s = JsonSerializer.DeserializeFromString<Search>(body);
                var found = schools.Where(x => (s.apps == null || s.apps.Contains(int.Parse(x.App)))
                    && (string.IsNullOrEmpty(s.codMISI) || x.CodMISI == s.codMISI)
                    && (string.IsNullOrEmpty(s.schoolName) || Simple(x.SchoolName).Contains(Simple(s.schoolName)))).ToList();
                return Tuple.Create(200, (object)new Response { Message = "OK", Data = found });
            });
        }

        static string Simple(string s) => StringExt.StripAccents(s).ToUpperInvariant();
    }
}
