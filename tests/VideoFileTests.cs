using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Interop.VelriVan;
using Xunit;

public class VideoFileTests
{
    /// <summary>
    /// This gives 9216 BGR bytes for 64x48. Byte b holds i*8 plus 0, 60 or 120 by channel, so every
    /// frame differs; frame 2 starts 16, 76, 136.
    /// </summary>
    static byte[] Frame(int i) => Enumerable.Range(0, 64 * 48 * 3).Select(b => (byte)(i * 8 + b % 3 * 60)).ToArray();

    static short[] Tone(int count) => Enumerable.Range(0, count).Select(i => (short)(8000 * Math.Sin(i / 5.0))).ToArray();

    // Five 64x48 frames at 25 fps and 0.2 s of a 48 kHz mono tone, written with the chosen settings.
    static string Write(IVideoFile video, int kind)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        video.SetVideoArrayFormat(64, 48, 25);
        video.SetAudioArrayFormat(48000, 1);
        video.CreateFile(path, kind);
        for (int i = 0; i < 5; i++)
        {
            var frame = Frame(i);
            // Even frames go through the array call and odd ones through the pointer call, so both
            // write paths are tested.
            if (i % 2 == 0) video.WriteVideo(ref frame);
            else video.WriteVideoFast(ref frame[0]);
        }
        // 9600 samples at 48 kHz last 0.2 s, as long as five frames at 25 fps.
        var tone = Tone(9600);
        video.WriteAudio(ref tone);
        video.CloseFile();
        return path;
    }

    [Fact]
    public void OpenFileRaisesRisingPercentsUntilCancelledOrUnsubscribed()
    {
        var file = new VelriVan.VideoFile();
        IVideoFile video = file;
        _IVideoFileEvents_Event events = file;
        string path = Write(video, 1);
        var percents = new List<int>();
        _IVideoFileEvents_ParsingVideoFileEventHandler record = (int percent, ref short cancel) => percents.Add(percent);
        _IVideoFileEvents_ParsingVideoFileEventHandler stop = (int percent, ref short cancel) => cancel = 1;
        events.ParsingVideoFile += record;
        Assert.Equal(1, video.OpenFile(path));
        // Packets at 0, 0.04 up to 0.16 s of a 0.2 s file give steps of 20 per cent.
        Assert.Equal(new[] { 0, 20, 40, 60, 80 }, percents);
        events.ParsingVideoFile += stop;
        // A handler that sets cancel makes OpenFile return 0 and leaves no current type.
        Assert.Equal(0, video.OpenFile(path));
        Assert.Equal(0, video.GetCurrentVideoType());
        events.ParsingVideoFile -= stop;
        events.ParsingVideoFile -= record;
        percents.Clear();
        Assert.Equal(1, video.OpenFile(path));
        events.ParsingVideoFile += record;
        // Disposing drops the event provider, so the handler added just before is no longer
        // called.
        file.Dispose();
        Assert.Equal(1, video.OpenFile(path));
        Assert.Empty(percents);
    }

    [Fact]
    public void UncompressedAVIGivesBackWhatWasWritten()
    {
        IVideoFile video = new VelriVan.VideoFile();
        string path = Write(video, 1);
        Assert.True(video.IsAVIFile(path));
        Assert.Equal(1, video.OpenFile(path));
        for (int i = 0; i < 5; i++) Assert.Equal(Frame(i), video.ReadVideo());
        // Asking for more than was written gives only the 9600 samples; reads past the end come
        // back empty.
        Assert.Equal(Tone(9600), video.ReadAudio(10000));
        Assert.Empty(video.ReadAudio(100));
        Assert.Empty(video.ReadVideo());
        var buffer = new byte[64 * 48 * 3];
        Assert.False(video.ReadVideoFast(ref buffer[0]));
        video.SeekToFrame(4);
        Assert.True(video.ReadVideoFast(ref buffer[0]));
        Assert.Equal(Frame(4), buffer);
    }

    [Fact]
    public void SeekingAndSkippingLandOnTheirFramesAndSamples()
    {
        IVideoFile video = new VelriVan.VideoFile();
        video.OpenFile(Write(video, 1));
        // 80 ms is frame 2 at 25 fps and sample 3840 at 48 kHz.
        video.Seek(80);
        Assert.Equal(Frame(2), video.ReadVideo());
        Assert.Equal(Tone(3940).Skip(3840), video.ReadAudio(100));
        video.SkipVideo(1);
        // The reads above leave the positions at frame 3 and sample 3940, so these skips land on
        // frame 4 and sample 4940.
        video.SkipAudio(1000);
        Assert.Equal(Frame(4), video.ReadVideo());
        Assert.Equal(Tone(5040).Skip(4940), video.ReadAudio(100));
        video.SeekToFrame(1);
        video.SeekToSample(7);
        Assert.Equal(Frame(1), video.ReadVideo());
        Assert.Equal(Tone(9).Skip(7), video.ReadAudio(2));
        Assert.Equal(5, video.GetKeyFrameCount());
        Assert.True(video.IsKeyFrame(3));
    }

    [Fact]
    public void FMP4NeedsAnEvenSizeAndKeepsFewerKeyFramesWithCompressedAudio()
    {
        IVideoFile video = new VelriVan.VideoFile();
        Func<string[]> fourCCs = () => Enumerable.Range(0, video.GetAVIVideoCodecCount()).Select(n =>
        {
            video.SetAVIVideoCodecNum(n);
            return video.GetAVIVideoCodecFCCHandler();
        }).ToArray();
        // FMP4 fails to encode at the odd 33x25 size, so only two codecs remain.
        video.LoadAVIVideoCodecs(33, 25);
        Assert.Equal(new[] { "DIB ", "MJPG" }, fourCCs());
        video.LoadAVIVideoCodecs(64, 48);
        video.SetAVIVideoCodecNum(Array.IndexOf(fourCCs(), "FMP4"));
        video.SetAVIAudioFormatALAW(48000, 1);
        Assert.Equal(1, video.OpenFile(Write(video, 1)));
        // With FMP4 only the first frame is a key frame.
        Assert.Equal(1, video.GetKeyFrameCount());
        Assert.Equal(0, video.GetKeyFrameNum(0));
        Assert.False(video.IsKeyFrame(3));
        var audio = video.ReadAudio(10000);
        Assert.Equal(9600, audio.Length);
        // A-law is lossy, so each sample only has to be within 300 of what was written.
        Assert.All(audio.Zip(Tone(9600), (read, written) => Math.Abs(read - written)), error => Assert.InRange(error, 0, 300));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void EachKindIsWrittenAndReadBack(int kind)
    {
        IVideoFile video = new VelriVan.VideoFile();
        video.SetMPEGVideoFormat(2, 1000, 64, 48, 25);
        video.SetMPEGAudioFormat(128, 48000, 1);
        video.SetQTVideoFormat(64, 48, 25, 0);
        video.SetQTAudioFormat(48000, 1, 0);
        video.SetRMProfileNum(1);
        string path = Write(video, kind);
        // Each kind is recognised as itself and never as AVI.
        Assert.Equal(new[] { false, kind == 2, kind == 3, kind == 4, kind == 5 },
            new[] { video.IsAVIFile(path), video.IsMPEGFile(path), video.IsWMVFile(path), video.IsQuickTimeFile(path), video.IsRMFile(path) });
        Assert.Equal(kind, video.OpenFile(path));
        int frames = 0;
        while (video.ReadVideo().Length > 0) frames++;
        Assert.Equal(5, frames);
    }

    [Fact]
    public void AWMVProfileFileIsChosenAndItsFileIsIndexed()
    {
        IVideoFile video = new VelriVan.VideoFile();
        string prx = Path.GetTempFileName();
        File.WriteAllText(prx, "<profile name=\"Test\"><streamconfig bitrate=\"300000\"/><streamconfig bitrate=\"64000\"/></profile>");
        int count = video.GetWMVProfileCount();
        video.LoadWMVProfileFile(prx);
        // A loaded profile is added last and becomes the current one.
        Assert.Equal((count + 1, count, "Test"), (video.GetWMVProfileCount(), video.GetWMVProfileNum(), video.GetWMVProfileName()));
        video.OpenFile(Write(video, 3));
        Assert.True(video.IsWMVFileIndexed());
    }

    [Fact]
    public void EveryKindIsAvailableAndRMProfilesAreNamedByNumber()
    {
        IVideoFile video = new VelriVan.VideoFile();
        Assert.True(video.IsAVIFileAvailable() && video.IsMPEGFileAvailable() && video.IsWMVFileAvailable() && video.IsQuickTimeFileAvailable() && video.IsRMFileAvailable());
        Assert.Equal(2, Enumerable.Range(0, video.GetRMProfileCount()).Select(n => video.GetRMProfileName(n)).Distinct().Count());
    }

    [Fact]
    public void TextIsNoVideoAndTheRestKeepsItsRules()
    {
        IVideoFile video = new VelriVan.VideoFile();
        string text = Path.GetTempFileName();
        File.WriteAllText(text, "not a video");
        Assert.False(video.IsVideoFile(text) || video.IsVideoFile(text + ".missing"));
        Assert.Equal(0, video.OpenFile(text));
        // 3000000 * 1000 overflows int, so the long product is needed to give 62500 ms. 999 ms
        // gives 47952 samples and 199 ms gives 4 frames, both rounded down.
        Assert.Equal((62500, 47952, 200, 4), (video.SamplesToTime(3000000, 48000), video.TimeToSamples(999, 48000), video.FramesToTime(5, 25), video.TimeToFrames(199, 25)));
        video.SetAdditionalParam("quality", 5);
        Assert.Equal(5, video.GetAdditionalParam("quality"));
        Assert.Null(video.GetAdditionalParam("other"));
        Assert.Throws<COMException>(() => video.Register("user", "password"));
    }
}
