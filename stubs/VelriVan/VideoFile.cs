// Stand-in for the VelriVan COM server, which is not on these machines (and Mono on Linux has no COM
// activation): one managed class, created with new VelriVan.VideoFile() where Windows would create the
// COM object. It serves IVideoFile and the _IVideoFileEvents connection point, and hands the video
// work to ffmpeg and ffprobe. Register refuses every key.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Interop.VelriVan;

namespace VelriVan
{
    public unsafe class VideoFile : IVideoFile, _IVideoFileEvents_Event, UCOMIConnectionPointContainer, IDisposable
    {
        public const int None = 0, AVI = 1, MPEG = 2, WMV = 3, QuickTime = 4, RM = 5;
        static readonly string[] Formats = { "", "avi", "mpeg", "asf", "mov", "rm" };
        // FourCC and ffmpeg encoder; FMP4 (MPEG-4 part 2) by libxvid, which needs even frame sizes
        static readonly string[][] AVICodecs = { new[] { "DIB ", "rawvideo -pix_fmt bgr24" }, new[] { "MJPG", "mjpeg" }, new[] { "FMP4", "libxvid -vtag FMP4" } };
        static readonly (string Name, string Codec, int Bitrate)[] RMProfiles = { ("RealVideo 10, 256 kbit/s", "rv10", 256000), ("RealVideo 20, 512 kbit/s", "rv20", 512000) };
        readonly List<(string Name, int Bitrate)> wmvProfiles = new() { ("Windows Media Video, 256 kbit/s", 256000), ("Windows Media Video, 768 kbit/s", 768000) };
        readonly string[] formats = { "", "", "", "", "", "" };
        readonly string[] audioFormats = { "", "-c:a pcm_s16le", "-c:a mp2", "-c:a wmav2", "-c:a aac", "-c:a ac3" };
        readonly Dictionary<string, object> parameters = new();
        readonly Point point = new();
        object provider;
        int kind, w, h, freq, channels, videoPos, audioPos, aviCodec = -1, wmvNum, rmNum;
        double rate, aviInputRate, videoStart;
        bool videoSet, audioSet, hasAudio;
        string name, mpegCodec = "mpeg1video";
        List<int> keyFrames = new();
        List<string[]> codecs = new();
        FileStream video, audio;

        event _IVideoFileEvents_ParsingVideoFileEventHandler _IVideoFileEvents_Event.ParsingVideoFile
        {
            add => Events().ParsingVideoFile += value;
            remove => Events().ParsingVideoFile -= value;
        }

        _IVideoFileEvents_Event Events() => (_IVideoFileEvents_Event)(provider ??= Provider());

        // At exit Mono releases the COM objects before it runs the finalizers, and aborts on the provider's
        // Unadvise: so the provider is disposed when the process exits, unless the caller disposed it before.
        object Provider()
        {
            AppDomain.CurrentDomain.ProcessExit += Exit;
            return Activator.CreateInstance(typeof(_IVideoFileEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider, this);
        }

        void Exit(object sender, EventArgs e) => Dispose();

        public void Dispose()
        {
            AppDomain.CurrentDomain.ProcessExit -= Exit;
            (provider as IDisposable)?.Dispose();
            provider = null;
        }

        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            if (riid != typeof(_IVideoFileEvents).GUID) throw new COMException("No such connection point", unchecked((int)0x80040200));
            IntPtr unknown = Marshal.GetIUnknownForObject(point);
            ppCP = (UCOMIConnectionPoint)Marshal.GetTypedObjectForIUnknown(unknown, Type.GetType("System.__ComObject"));
            Marshal.Release(unknown);
        }

        /// <summary>
        /// COM's IConnectionPointContainer.EnumConnectionPoints hands back an enumerator over the
        /// container's connection points; this stub throws NotImplementedException instead, so the
        /// event point is reachable only through FindConnectionPoint.
        /// </summary>
        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) => throw new NotImplementedException();

        public class Point : UCOMIConnectionPoint
        {
            public readonly Dictionary<int, object> Sinks = new();
            int last;
            /// <summary>
            /// COM's IConnectionPoint.Advise refuses a sink that does not implement the outgoing
            /// interface; this stub stores any object and casts it to _IVideoFileEvents only when
            /// OpenFile raises ParsingVideoFile, so a wrong sink fails there with
            /// InvalidCastException. Cookies start at 1 and count up per point.
            /// </summary>
            public void Advise(object pUnkSink, out int pdwCookie) => Sinks[pdwCookie = ++last] = pUnkSink;
            /// <summary>
            /// COM's Unadvise reports an error for a cookie that is not advised; here
            /// Dictionary.Remove just returns false and the call succeeds silently.
            /// </summary>
            public void Unadvise(int dwCookie) => Sinks.Remove(dwCookie);
            /// <summary>
            /// COM's GetConnectionInterface returns the IID of the interface this point serves;
            /// this stub throws NotImplementedException instead.
            /// </summary>
            public void GetConnectionInterface(out Guid pIID) => throw new NotImplementedException();
            /// <summary>
            /// COM's GetConnectionPointContainer returns the container that owns this point; this
            /// stub throws NotImplementedException instead.
            /// </summary>
            public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) => throw new NotImplementedException();
            /// <summary>
            /// COM's EnumConnections enumerates the advised cookies and sinks; this stub throws
            /// NotImplementedException, although Sinks holds them.
            /// </summary>
            public void EnumConnections(out UCOMIEnumConnections ppEnum) => throw new NotImplementedException();
        }

        // Runs ffmpeg or ffprobe and returns what it wrote; its failures come back as COMException.
        static byte[] Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, "-v error " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using var process = Process.Start(info);
            var error = process.StandardError.ReadToEndAsync();
            var output = new MemoryStream();
            process.StandardOutput.BaseStream.CopyTo(output);
            process.WaitForExit();
            if (process.ExitCode != 0) throw new COMException(program + ": " + error.Result.Trim());
            return output.ToArray();
        }

        static string[] Probe(string arguments, string file) =>
            Encoding.UTF8.GetString(Run("ffprobe", $"{arguments} -of csv=p=0 \"{file}\"")).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

        static string N(double value) => value.ToString("0.######", CultureInfo.InvariantCulture);

        static double D(string value) => double.Parse(value, CultureInfo.InvariantCulture);

        static int Kind(string file)
        {
            try { return Math.Max(None, Array.IndexOf(Formats, Probe("-show_entries format=format_name", file)[0].Trim('"').Split(',')[0])); }
            catch (Exception) { return None; }
        }

        static bool Available(int fileKind) => Regex.IsMatch(Encoding.UTF8.GetString(Run("ffmpeg", "-muxers")), $"E +{Formats[fileKind]} ");

        public bool IsAVIFile(string fileName) => Kind(fileName) == AVI;
        public bool IsMPEGFile(string fileName) => Kind(fileName) == MPEG;
        public bool IsWMVFile(string fileName) => Kind(fileName) == WMV;
        public bool IsQuickTimeFile(string fileName) => Kind(fileName) == QuickTime;
        public bool IsRMFile(string fileName) => Kind(fileName) == RM;
        public bool IsVideoFile(string fileName) => Kind(fileName) != None;
        public bool IsAVIFileAvailable() => Available(AVI);
        public bool IsMPEGFileAvailable() => Available(MPEG);
        public bool IsWMVFileAvailable() => Available(WMV);
        public bool IsRMFileAvailable() => Available(RM);
        public bool IsQuickTimeFileAvailable() => Available(QuickTime);

        public void SetVideoArrayFormat(int Width, int Height, double frameRate) => (w, h, rate, videoSet) = (Width, Height, frameRate, true);
        public void SetAudioArrayFormat(int Frequency, int Channels) => (freq, channels, audioSet) = (Frequency, Channels, true);

        public int OpenFile(string fileName)
        {
            CloseFile();
            int fileKind = Kind(fileName);
            if (fileKind == None) return None;
            var stream = Probe("-select_streams v:0 -show_entries stream=width,height,r_frame_rate,start_time", fileName)[0].Split(',', '/');
            var sound = Probe("-select_streams a:0 -show_entries stream=sample_rate,channels", fileName).SelectMany(line => line.Split(',')).ToArray();
            var format = Probe("-show_entries format=start_time,duration", fileName)[0].Split(',');
            double start = D(format[0]), duration = D(format[1]);
            videoStart = D(stream[4]) - start;
            hasAudio = sound.Length > 1;
            if (!videoSet) (w, h, rate) = (int.Parse(stream[0]), int.Parse(stream[1]), D(stream[2]) / D(stream[3]));
            if (!audioSet && hasAudio) (freq, channels) = (int.Parse(sound[0]), int.Parse(sound[1]));
            var packets = Probe("-select_streams v:0 -show_entries packet=pts_time,flags", fileName);
            keyFrames = new List<int>();
            short cancel = 0;
            int percent = 0;
            for (int i = 0; i < packets.Length && cancel == 0; i++)
            {
                var packet = packets[i].Split(',');
                if (packet[1].StartsWith("K")) keyFrames.Add(i);
                if (double.TryParse(packet[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double time))
                    percent = Math.Max(percent, (int)Math.Min(100, (time - start) * 100 / duration));
                foreach (var sink in point.Sinks.Values.ToList()) ((_IVideoFileEvents)sink).ParsingVideoFile(percent, ref cancel);
            }
            if (cancel != 0) return None;
            (kind, name, videoPos, audioPos) = (fileKind, fileName, 0, 0);
            return kind;
        }

        public void CreateFile(string fileName, int fileType)
        {
            CloseFile();
            (name, kind) = (fileName, fileType);
            video = File.Create(Path.GetTempFileName());
            audio = File.Create(Path.GetTempFileName());
        }

        public void CloseFile()
        {
            if (video != null)
            {
                string inputs = (video.Length > 0 ? $"-f rawvideo -pix_fmt bgr24 -s {w}x{h} -r {N(kind == AVI && aviInputRate > 0 ? aviInputRate : rate)} -i \"{video.Name}\" " : "")
                    + (audio.Length > 0 ? $"-f s16le -ar {freq} -ac {channels} -i \"{audio.Name}\" " : "");
                var wmv = wmvProfiles[wmvNum];
                var rm = RMProfiles[rmNum];
                string codec = kind switch { AVI => AVICodec()[1], MPEG => mpegCodec, WMV => $"wmv2 -b:v {wmv.Bitrate}", QuickTime => "mpeg4", _ => $"{rm.Codec} -b:v {rm.Bitrate}" };
                video.Dispose();
                audio.Dispose();
                try { Run("ffmpeg", $"{inputs}-c:v {codec} {formats[kind]} {audioFormats[kind]} -f {Formats[kind]} -y \"{name}\""); }
                finally
                {
                    File.Delete(video.Name);
                    File.Delete(audio.Name);
                    video = audio = null;
                }
            }
            (kind, name) = (None, null);
        }

        public byte[] ReadVideo()
        {
            // ffmpeg's rm demuxer cannot seek in the files it writes: there ffmpeg decodes from the start and drops what is before the position
            string seek = $"-ss {N(videoStart + videoPos / rate)}", input = $"-i \"{name}\"";
            var frame = Run("ffmpeg", $"{(kind == RM ? input + " " + seek : seek + " " + input)} -frames:v 1 -s {w}x{h} -pix_fmt bgr24 -f rawvideo -");
            if (frame.Length > 0) videoPos++;
            return frame;
        }

        public bool ReadVideoFast(ref byte pVideo)
        {
            var frame = ReadVideo();
            fixed (byte* target = &pVideo) Marshal.Copy(frame, 0, (IntPtr)target, frame.Length);
            return frame.Length > 0;
        }

        public short[] ReadAudio(int nSamples)
        {
            if (!hasAudio) return new short[0];
            // -ss after -i: ffmpeg's input seek in AVI starts the audio at the next chunk
            var bytes = Run("ffmpeg", $"-i \"{name}\" -ss {N((double)audioPos / freq)} -vn -ar {freq} -ac {channels} -t {N((nSamples + 1.0) / freq)} -f s16le -");
            var samples = new short[Math.Min(nSamples * channels, bytes.Length / 2)];
            Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * 2);
            audioPos += samples.Length / channels;
            return samples;
        }

        public void WriteVideo(ref byte[] pVideo) => video.Write(pVideo, 0, pVideo.Length);

        public void WriteVideoFast(ref byte pVideo)
        {
            var frame = new byte[w * h * 3];
            fixed (byte* source = &pVideo) Marshal.Copy((IntPtr)source, frame, 0, frame.Length);
            WriteVideo(ref frame);
        }

        public void WriteAudio(ref short[] pAudio)
        {
            var bytes = new byte[pAudio.Length * 2];
            Buffer.BlockCopy(pAudio, 0, bytes, 0, bytes.Length);
            audio.Write(bytes, 0, bytes.Length);
        }

        public void Seek(int timePos) => (videoPos, audioPos) = (TimeToFrames(timePos, rate), TimeToSamples(timePos, freq));
        public void SeekToFrame(int framePos) => videoPos = framePos;
        public void SeekToSample(int samplePos) => audioPos = samplePos;
        public void SkipVideo(int nFrames) => videoPos += nFrames;
        public void SkipAudio(int nSamples) => audioPos += nSamples;
        public int GetKeyFrameCount() => keyFrames.Count;
        public int GetKeyFrameNum(int keyFrameIndex) => keyFrames[keyFrameIndex];
        public bool IsKeyFrame(int nFrame) => keyFrames.Contains(nFrame);

        static string Size(int width, int height, double frameRate) => $"-s {width}x{height} -r {N(frameRate)}";
        void AudioFormat(int fileKind, string codec, int frequency, int channelCount) => audioFormats[fileKind] = $"-c:a {codec} -ar {frequency} -ac {channelCount}";
        string[] AVICodec() => aviCodec < 0 ? AVICodecs[0] : codecs[aviCodec];

        public void SetAVIVideoFormat(int Width, int Height, double frameRate) => formats[AVI] = Size(Width, Height, frameRate);
        public void SetAVIInputFrameRate(double frameRate) => aviInputRate = frameRate;
        public void SetAVIAudioFormatPCM(int Frequency, int Channels, int BitsPerSample) => AudioFormat(AVI, BitsPerSample == 8 ? "pcm_u8" : "pcm_s16le", Frequency, Channels);
        public void SetAVIAudioFormatADPCM(int Frequency, int Channels) => AudioFormat(AVI, "adpcm_ms", Frequency, Channels);
        public void SetAVIAudioFormatALAW(int Frequency, int Channels) => AudioFormat(AVI, "pcm_alaw", Frequency, Channels);
        public void SetAVIAudioFormatULAW(int Frequency, int Channels) => AudioFormat(AVI, "pcm_mulaw", Frequency, Channels);
        public void SetAVIAudioFormatGSM(int Frequency) => AudioFormat(AVI, "libgsm_ms", Frequency, 1);
        public void SetAVIAudioFormatMP3(int Bitrate, int Frequency, int Channels) => AudioFormat(AVI, $"libmp3lame -b:a {Bitrate}k", Frequency, Channels);
        public bool IsAVIAudioVBR() => audioFormats[AVI].Contains("mp3");

        public void LoadAVIVideoCodecs(int Width, int Height) => codecs = AVICodecs.Where(codec => Encodes(codec[1], Width, Height)).ToList();

        static bool Encodes(string codec, int width, int height)
        {
            try { Run("ffmpeg", $"-f rawvideo -pix_fmt bgr24 -s {width}x{height} -i /dev/zero -frames:v 1 -c:v {codec} -f null -"); }
            catch (COMException) { return false; }
            return true;
        }

        public int GetAVIVideoCodecCount() => codecs.Count;
        public int GetAVIVideoCodecNum() => aviCodec;
        public void SetAVIVideoCodecNum(int codecNum) => aviCodec = codecNum;
        public string GetAVIVideoCodecFCCHandler() => AVICodec()[0];
        public void ConfigureAVIVideoCodec() { } // the stand-in's codecs have no settings dialog

        public void SetMPEGVideoFormat(int MPEGVersion, int videoBitrate, int Width, int Height, double frameRate) =>
            (mpegCodec, formats[MPEG]) = ($"mpeg{MPEGVersion}video", $"-b:v {videoBitrate}k " + Size(Width, Height, frameRate));
        public void SetMPEGAudioFormat(int audioBitrate, int Frequency, int Channels) => AudioFormat(MPEG, $"mp2 -b:a {audioBitrate}k", Frequency, Channels);
        public void SetQTVideoFormat(int Width, int Height, double frameRate, int Profile) => formats[QuickTime] = Size(Width, Height, frameRate);
        public void SetQTAudioFormat(int Frequency, int Channels, int Profile) => AudioFormat(QuickTime, "aac", Frequency, Channels);

        public void LoadWMVProfileFile(string profileFileName)
        {
            var profile = XDocument.Load(profileFileName).Root;
            wmvProfiles.Add(((string)profile.Attribute("name"), profile.Descendants("streamconfig").Sum(stream => (int)stream.Attribute("bitrate"))));
            wmvNum = wmvProfiles.Count - 1;
        }

        public void SetWMVProfileNum(int nProfile) => wmvNum = nProfile;
        public int GetWMVProfileNum() => wmvNum;
        public int GetWMVProfileCount() => wmvProfiles.Count;
        public string GetWMVProfileName() => wmvProfiles[wmvNum].Name;

        public bool IsWMVFileIndexed()
        {
            var latin1 = Encoding.GetEncoding(28591);
            return File.ReadAllText(name, latin1).Contains(latin1.GetString(new Guid("33000890-E5B1-11CF-89F4-00A0C90349CB").ToByteArray()));
        }

        public void SetRMProfileNum(int nProfile) => rmNum = nProfile;
        public int GetRMProfileNum() => rmNum;
        public int GetRMProfileCount() => RMProfiles.Length;
        public string GetRMProfileName(int nProfile) => RMProfiles[nProfile].Name;

        public int GetCurrentVideoType() => kind;
        public void SetCurrentVideoType(int newVal) => kind = newVal;
        public int SamplesToTime(int nSamples, int Frequency) => (int)((long)nSamples * 1000 / Frequency);
        public int TimeToSamples(int mSeconds, int Frequency) => (int)((long)mSeconds * Frequency / 1000);
        public int FramesToTime(int nFrames, double frameRate) => (int)(nFrames * 1000 / frameRate);
        public int TimeToFrames(int mSeconds, double frameRate) => (int)(mSeconds * frameRate / 1000);
        public void SetAdditionalParam(string ParamName, object ParamValue) => parameters[ParamName] = ParamValue;
        public object GetAdditionalParam(string ParamName) => parameters.TryGetValue(ParamName, out var value) ? value : null;

        // The server's licence registration: the stand-in holds no key and accepts none.
        public void Register(string strUser, string strPassword) => throw new COMException("VelriVan: registration refused", unchecked((int)0x80004005));
    }
}
