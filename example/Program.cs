// Copies a video file's frames and audio into a new AVI file: mono Example.exe <input video> <output.avi>
using System;
using Interop.VelriVan;

class Program
{
    static int Main(string[] args)
    {
        // The stand-in for the VelriVan COM server; on Windows these are COM objects.
        var server = new VelriVan.VideoFile();
        IVideoFile input = server, output = new VelriVan.VideoFile();
        ((_IVideoFileEvents_Event)server).ParsingVideoFile += (int percent, ref short cancel) => Console.Write($"\rparsing {percent}%");
        input.SetVideoArrayFormat(160, 120, 25);
        input.SetAudioArrayFormat(22050, 1);
        int kind = input.OpenFile(args[0]);
        Console.WriteLine();
        if (kind == 0)
        {
            Console.Error.WriteLine($"{args[0]} is not a video file");
            return 1;
        }
        // kind is 1 to 5 here, and it indexes its container's name.
        Console.WriteLine($"{new[] { "", "AVI", "MPEG", "WMV", "QuickTime", "RM" }[kind]} file, {input.GetKeyFrameCount()} key frames");
        // The output uses the same array formats as the input, so each frame that is read can be
        // written as it is.
        output.SetVideoArrayFormat(160, 120, 25);
        output.SetAudioArrayFormat(22050, 1);
        output.CreateFile(args[1], VelriVan.VideoFile.AVI);
        int frames = 0, samples = 0;
        // An empty array marks the end; in mono, samples counts one short per sample.
        for (byte[] frame; (frame = input.ReadVideo()).Length > 0; frames++) output.WriteVideo(ref frame);
        for (short[] audio; (audio = input.ReadAudio(22050)).Length > 0; samples += audio.Length) output.WriteAudio(ref audio);
        output.CloseFile();
        input.CloseFile();
        server.Dispose();
        Console.WriteLine($"{frames} frames and {samples} samples written to {args[1]}");
        return 0;
    }
}
