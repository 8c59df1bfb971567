// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): the files it serves.
// Lecture audio (short generated WAV tones, as long as the lecture's LectureLength says), images (generated PNGs),
// PDFs (one page of text: transcripts, receipts, CD written summaries), behind signed links where the real server
// used signed links; plus the share page, the purchase page and /services/feedback (SendFeedbackPage).
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace MobileApi
{
    /// <summary>Generated media files and the routes that serve them (no bearer token: players and downloaders fetch them plainly).</summary>
    internal static class Media
    {
        /// <summary>Seconds of the sample clip of every lecture (the app's sample player counts 90 seconds).</summary>
        public const int SampleSeconds = 90;

        /// <summary>Maps the file routes, the share and purchase pages and the feedback post.</summary>
        public static void Map(RouteGroupBuilder anon)
        {
            anon.MapGet("/media/lectures/{id:int}.wav", (Me me, int id) =>
            {
                var l = me.S.Lecture(id);
                return l == null || !Valid(me) ? Results.NotFound() : Results.File(new Paced(Wav(l.Length, 220 + l.Id % 12 * 20)), "audio/wav", enableRangeProcessing: true);
            });
            anon.MapGet("/media/samples/{id:int}.wav", (Me me, int id) =>
            {
                var l = me.S.Lecture(id);
                return l == null ? Results.NotFound() : Results.File(Wav(Math.Min(SampleSeconds, l.Length), 220 + l.Id % 12 * 20), "audio/wav", enableRangeProcessing: true);
            });
            anon.MapGet("/media/images/{name}.png", (string name) => Results.File(Image(name), "image/png"));
            anon.MapGet("/media/pdf/{name}.pdf", (Me me, string name) =>
            {
                var issue = me.S.Issues.FirstOrDefault(i => string.Equals(i.Adf, name, StringComparison.OrdinalIgnoreCase));
                if (issue == null || !Valid(me))
                {
                    return Results.NotFound();
                }
                var lines = new List<string> { "CD " + issue.Adf + " - Written summary", issue.Name, issue.Specialty + ", volume " + issue.Volume + ", issue " + issue.Number, "" };
                lines.AddRange(issue.Summary.Select(x => "- " + x));
                lines.Add("");
                lines.Add("Lectures: " + string.Join("; ", issue.Lectures.Select(i => me.S.Lecture(i).Plain)));
                return Results.File(Pdf(lines), "application/pdf");
            });
            anon.MapGet("/share/{id:int}", (Me me, int id) =>
            {
                var l = me.S.Lecture(id);
                return l == null ? Results.NotFound() : Results.Content("<html><body><h1>" + l.Name + "</h1><p>" + l.Summary + "</p></body></html>", "text/html");
            });
            anon.MapGet("/purchase", (Me me) => Results.Content("<html><body><h1>Subscriptions</h1><ul>"
                + string.Concat(me.S.Specialties.Select(x => "<li>BelneLio " + x.Name + " Annual Subscription</li>")) + "</ul></body></html>", "text/html"));
            anon.MapPost("/services/feedback", async (Me me) =>
            {
                using var doc = await JsonDocument.ParseAsync(me.Http.Request.Body);
                var value = doc.RootElement.EnumerateObject().FirstOrDefault(p => string.Equals(p.Name, "value", StringComparison.OrdinalIgnoreCase)).Value;
                if (value.ValueKind != JsonValueKind.String || string.IsNullOrWhiteSpace(value.GetString()))
                {
                    return Results.BadRequest("Feedback text is empty.");
                }
                me.S.Feedback.Add((me.M?.Id ?? 0, value.GetString(), DateTime.Now));
                return Results.Ok("Thank you for your feedback.");
            });
        }

        /// <summary>A lecture file read at a phone network's pace, so a long download takes seconds, as on a phone, and can be cancelled.</summary>
        private sealed class Paced : MemoryStream
        {
            private const int BytesPerSecond = 2_000_000;

            public Paced(byte[] data) : base(data, false)
            {
            }

            /// <summary>
            /// The array overload is sent through the Memory overload, so both asynchronous read
            /// paths are paced; the synchronous Read is still MemoryStream's own and returns at
            /// once.
            /// </summary>
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancel) => ReadAsync(buffer.AsMemory(offset, count), cancel).AsTask();

            /// <summary>
            /// A plain MemoryStream's asynchronous read returns at once with as many bytes as fit.
            /// Each read here returns at most BytesPerSecond / 20 = 100,000 bytes and then waits n
            /// * 1000 / 2,000,000 ms, which is 50 ms for a full chunk. A 60-minute lecture's 8 kHz
            /// 8-bit file is 28,800,044 bytes and takes about 14.4 seconds to read. If the token is
            /// cancelled, Task.Delay throws after the bytes were taken, so the stream position has
            /// already moved on.
            /// </summary>
            public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancel = default)
            {
                var n = Read(buffer.Span[..Math.Min(buffer.Length, BytesPerSecond / 20)]);
                await Task.Delay(n * 1000 / BytesPerSecond, cancel);
                return n;
            }
        }

        /// <summary>An absolute link to a served file, valid for the given time, signed with the server key.</summary>
        public static string Signed(Me me, string path, TimeSpan life)
        {
            var exp = DateTimeOffset.UtcNow.Add(life).ToUnixTimeSeconds();
            return me.Base + path + "?exp=" + exp + "&sig=" + Sign(me.S, path, exp);
        }

        private static string Sign(Store s, string path, long exp) => Auth.B64(HMACSHA256.HashData(s.Key, Encoding.UTF8.GetBytes(path.ToLowerInvariant() + "|" + exp)));

        private static bool Valid(Me me)
        {
            var q = me.Http.Request.Query;
            return long.TryParse(q["exp"], out var exp) && exp >= DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                && CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(me.S, me.Http.Request.Path.Value, exp)), Encoding.ASCII.GetBytes(q["sig"].ToString()));
        }

        /// <summary>A mono 8 kHz 8-bit WAV: a soft tone of the given pitch lasting the given seconds.</summary>
        public static byte[] Wav(int seconds, int hertz)
        {
            const int rate = 8000;
            var n = Math.Max(1, seconds) * rate;
            using var ms = new MemoryStream(44 + n);
            using var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + n);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(rate);
            w.Write(rate);
            w.Write((short)1);
            w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(n);
            for (var i = 0; i < n; i++)
            {
                w.Write((byte)(128 + 40 * Math.Sin(2 * Math.PI * hertz * i / rate) * (i % rate < rate / 2 ? 1 : 0.5)));
            }
            return ms.ToArray();
        }

        /// <summary>A PNG for an image name: portrait 360x640 for quick-guide pages, 640x360 otherwise, dark when the name ends in "-dark".</summary>
        public static byte[] Image(string name)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(name.Replace("-dark", "")));
            var dark = name.EndsWith("-dark", StringComparison.OrdinalIgnoreCase);
            var portrait = name.StartsWith("guide", StringComparison.OrdinalIgnoreCase);
            int w = portrait ? 360 : 640, h = portrait ? 640 : 360;
            byte Shade(byte c, bool band) => (byte)(dark ? c / 4 + (band ? 30 : 0) : 128 + c / 2 - (band ? 40 : 0));
            return Png(w, h, (x, y) =>
            {
                var band = y * 8 / h % 2 == 1;
                return (Shade(hash[0], band), Shade(hash[1], band), Shade(hash[2], band));
            });
        }

        private static byte[] Png(int w, int h, Func<int, int, (byte R, byte G, byte B)> pixel)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3];
                for (var y = 0; y < h; y++)
                {
                    for (var x = 0; x < w; x++)
                    {
                        (row[1 + x * 3], row[2 + x * 3], row[3 + x * 3]) = pixel(x, y);
                    }
                    z.Write(row);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var head = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(head, w);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(head.AsSpan(4), h);
            head[8] = 8;
            head[9] = 2;
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var len = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(len, data.Length);
            s.Write(len);
            s.Write(body);
            var crc = 0xFFFFFFFFu;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(len, ~crc);
            s.Write(len);
        }

        /// <summary>A one-page A4 PDF (Helvetica 11 pt) showing the given lines; lines past the page are cut.</summary>
        public static byte[] Pdf(IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 14 TL 50 810 Td\n");
            foreach (var line in lines.Take(54))
            {
                var safe = new string((line ?? "").Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
                text.Append('(').Append(safe.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            }
            text.Append("ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
