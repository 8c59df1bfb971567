// Part of the stand-in for Plugin.MediaManager's metadata extraction: reads the length of an MP3
// (Xing/Info or VBRI frame count, else constant bit rate over the size) or WAV (data size over
// byte rate) from its first bytes. Sources: a local file, or an http(s) URL on this machine
// (loopback only; other hosts are not contacted and give "unknown").
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MediaManager.Media
{
    /// <summary>
    /// Reads the playing time of audio from its header; zero when it cannot be read.
    /// </summary>
    internal static class AudioDuration
    {
        private const int HeadSize = 64 * 1024;
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        /// <summary>
        /// The length of the audio at <paramref name="uri"/>, or zero.
        /// </summary>
        public static async Task<TimeSpan> ReadAsync(string uri)
        {
            try
            {
                Func<long, Task<(byte[] Bytes, long Total)>> readAt;
                if (Uri.TryCreate(uri, UriKind.Absolute, out var parsed)
                    && (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps))
                {
                    // A remote http(s) host gives a zero duration here and no request is sent. The
                    // plugin differs: its platform extractors also read metadata from remote
                    // media.
                    if (!parsed.IsLoopback)
                    {
                        return TimeSpan.Zero;
                    }
                    readAt = offset => ReadHttpAsync(parsed, offset);
                }
                else
                {
                    var path = parsed != null && parsed.IsFile ? parsed.LocalPath : uri;
                    if (!File.Exists(path))
                    {
                        return TimeSpan.Zero;
                    }
                    readAt = offset => Task.FromResult(ReadFile(path, offset));
                }
                var (head, total) = await readAt(0).ConfigureAwait(false);
                if (IsWave(head))
                {
                    return WaveDuration(head, total);
                }
                // Every source that is not WAV is scanned as MP3, so other formats such as AAC or
                // Ogg get zero when no valid frame header is found. The plugin differs: it takes
                // the length from the platform's media framework for each format that framework
                // supports.
                var start = Id3Size(head);
                if (start > 0 && start + 4096 > head.Length)
                {
                    (head, _) = await readAt(start).ConfigureAwait(false);
                    return Mp3Duration(head, 0, total - start);
                }
                return Mp3Duration(head, start, total - start);
            }
            catch (Exception ex) when (ex is IOException || ex is HttpRequestException
                || ex is TaskCanceledException || ex is UnauthorizedAccessException)
            {
                return TimeSpan.Zero;
            }
        }

        private static (byte[], long) ReadFile(string path, long offset)
        {
            using (var stream = File.OpenRead(path))
            {
                stream.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[HeadSize];
                var read = Fill(stream, buffer);
                Array.Resize(ref buffer, read);
                return (buffer, stream.Length);
            }
        }

        private static async Task<(byte[], long)> ReadHttpAsync(Uri uri, long offset)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.Range = new RangeHeaderValue(offset, offset + HeadSize - 1);
                using (var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    var partial = response.Content.Headers.ContentRange?.Length;
                    var total = partial ?? response.Content.Headers.ContentLength ?? 0;
                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var buffer = new byte[HeadSize];
                        for (var skipped = partial == null ? 0L : offset; skipped < offset;)
                        {
                            var read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, offset - skipped));
                            if (read == 0)
                            {
                                break;
                            }
                            skipped += read;
                        }
                        var count = Fill(stream, buffer);
                        Array.Resize(ref buffer, count);
                        return (buffer, total);
                    }
                }
            }
        }

        private static int Fill(Stream stream, byte[] buffer)
        {
            var total = 0;
            int read;
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        private static bool IsWave(byte[] b) =>
            b.Length >= 12 && Ascii(b, 0, 4) == "RIFF" && Ascii(b, 8, 4) == "WAVE";

        private static TimeSpan WaveDuration(byte[] b, long total)
        {
            long byteRate = 0;
            long next = 12;
            while (next + 8 <= b.Length)
            {
                var pos = (int)next;
                var id = Ascii(b, pos, 4);
                long size = BitConverter.ToUInt32(b, pos + 4);
                if (id == "fmt " && pos + 20 <= b.Length)
                {
                    byteRate = BitConverter.ToUInt32(b, pos + 16);
                }
                else if (id == "data")
                {
                    var available = total - (pos + 8);
                    if (size == 0 || size > available)
                    {
                        size = available;
                    }
                    return byteRate > 0 ? TimeSpan.FromSeconds((double)size / byteRate) : TimeSpan.Zero;
                }
                next = pos + 8 + size + (size & 1);
            }
            return TimeSpan.Zero;
        }

        private static int Id3Size(byte[] b)
        {
            if (b.Length < 10 || Ascii(b, 0, 3) != "ID3")
            {
                return 0;
            }
            var size = (b[6] & 0x7f) << 21 | (b[7] & 0x7f) << 14 | (b[8] & 0x7f) << 7 | (b[9] & 0x7f);
            return 10 + size + ((b[5] & 0x10) != 0 ? 10 : 0);
        }

        private static readonly int[] _bitrateV1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        private static readonly int[] _bitrateV2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        private static readonly int[] _sampleRateV1 = { 44100, 48000, 32000 };

        /// <summary>
        /// Duration of MPEG audio layer III starting at <paramref name="start"/> of
        /// <paramref name="b"/>, whose audio part is <paramref name="audioBytes"/> long.
        /// </summary>
        private static TimeSpan Mp3Duration(byte[] b, int start, long audioBytes)
        {
            for (var i = start; i + 4 <= b.Length; i++)
            {
                if (b[i] != 0xff || (b[i + 1] & 0xe0) != 0xe0)
                {
                    continue;
                }
                var version = (b[i + 1] >> 3) & 3;      // 3 = MPEG1, 2 = MPEG2, 0 = MPEG2.5
                var layer = (b[i + 1] >> 1) & 3;        // 1 = layer III
                var bitrateIndex = b[i + 2] >> 4;
                var rateIndex = (b[i + 2] >> 2) & 3;
                if (version == 1 || layer != 1 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
                {
                    continue;
                }
                var mpeg1 = version == 3;
                var sampleRate = _sampleRateV1[rateIndex] / (mpeg1 ? 1 : version == 2 ? 2 : 4);
                var bitrate = (mpeg1 ? _bitrateV1 : _bitrateV2)[bitrateIndex] * 1000;
                var samplesPerFrame = mpeg1 ? 1152 : 576;
                var frameLength = (mpeg1 ? 144 : 72) * bitrate / sampleRate + ((b[i + 2] >> 1) & 1);
                var following = i + frameLength;
                if (following + 2 <= b.Length && (b[following] != 0xff || (b[following + 1] & 0xe0) != 0xe0))
                {
                    continue;
                }
                var mono = (b[i + 3] >> 6) == 3;
                var xing = i + 4 + (mpeg1 ? (mono ? 17 : 32) : (mono ? 9 : 17));
                long frames = 0;
                if (xing + 12 <= b.Length && (Ascii(b, xing, 4) == "Xing" || Ascii(b, xing, 4) == "Info")
                    && (BigEndian(b, xing + 4) & 1) != 0)
                {
                    frames = BigEndian(b, xing + 8);
                }
                else if (i + 36 + 18 <= b.Length && Ascii(b, i + 36, 4) == "VBRI")
                {
                    frames = BigEndian(b, i + 36 + 14);
                }
                if (frames > 0)
                {
                    return TimeSpan.FromSeconds((double)frames * samplesPerFrame / sampleRate);
                }
                var bytes = audioBytes - (i - start);
                return bytes > 0 ? TimeSpan.FromSeconds(bytes * 8.0 / bitrate) : TimeSpan.Zero;
            }
            return TimeSpan.Zero;
        }

        private static long BigEndian(byte[] b, int at) =>
            (long)b[at] << 24 | (long)b[at + 1] << 16 | (long)b[at + 2] << 8 | b[at + 3];

        private static string Ascii(byte[] b, int at, int count) => Encoding.ASCII.GetString(b, at, count);
    }
}
