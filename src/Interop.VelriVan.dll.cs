/*
 * Lets .NET code drive a COM video-file component and receive its progress callback. IVideoFile
 * declares the component's dispatch methods for opening, creating, reading, writing and seeking
 * audio and video, and for picking output formats. Subscribing to ParsingVideoFile through
 * _IVideoFileEvents_Event goes to _IVideoFileEvents_EventProvider. On first use it finds the
 * component's connection point for _IVideoFileEvents, and for each handler it advises a new
 * _IVideoFileEvents_SinkHelper and keeps that sink with its cookie. The component then calls the
 * sink, which forwards to the stored delegate; removing the last handler, or finalizing or
 * disposing the provider, unadvises the sinks and releases the connection point.
 */
namespace Interop.VelriVan {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With ClassInterfaceType.None no class interface is exposed, so COM reaches this sink only
    /// through _IVideoFileEvents, whose dispatch method ParsingVideoFile it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IVideoFileEvents_SinkHelper : _IVideoFileEvents {
        
        /// <summary>
        /// Handler this sink forwards to. add_ParsingVideoFile sets it only after Advise, and
        /// remove_ParsingVideoFile matches it with Equals to find the sink to disconnect.
        /// </summary>
        public _IVideoFileEvents_ParsingVideoFileEventHandler m_ParsingVideoFileDelegate;
        
        /// <summary>
        /// Cookie that Advise handed back for this sink; Unadvise needs the same value to
        /// disconnect exactly this sink and no other.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Called by the component through the connection point. Because cancel is passed by
        /// reference, whatever the handler leaves in it goes back to the component. With no
        /// delegate set, for example a callback arriving between Advise and the delegate
        /// assignment, the call does nothing and cancel keeps the caller's value.
        /// </summary>
        public void ParsingVideoFile(int percent, ref short cancel) {
            if ((m_ParsingVideoFileDelegate != null)) {
                m_ParsingVideoFileDelegate(percent, ref cancel);
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates sinks. Both fields start empty and
        /// add_ParsingVideoFile fills them.
        /// </summary>
        internal _IVideoFileEvents_SinkHelper() {
            m_dwCookie = 0;
            m_ParsingVideoFileDelegate = null;
        }
    }

    internal sealed partial class _IVideoFileEvents_EventProvider : _IVideoFileEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set by the constructor. The cast there throws InvalidCastException if the object given
        /// does not implement the connection point container interface.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One sink helper per added handler, in the order they were added. It is null until the
        /// first Init and becomes null again when the last handler is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Connection point for _IVideoFileEvents. Null marks the provider as not connected, and
        /// add_ParsingVideoFile checks it to decide whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point by the IID of _IVideoFileEvents, which comes from that
        /// interface's GuidAttribute, then starts an empty sink list. Callers already hold the lock
        /// on this.
        /// </summary>
        private void Init() {
            System.Guid tempGuid = typeof(_IVideoFileEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each call advises a separate sink. Adding the same delegate twice gives two sinks with
        /// two cookies, and the handler then runs twice per callback.
        /// </summary>
        public void add_ParsingVideoFile(_IVideoFileEvents_ParsingVideoFileEventHandler newSink) {
            // Uses the same lock as remove_ParsingVideoFile and the finalizer, so the sink list
            // and the connection point only ever change together.
            System.Threading.Monitor.Enter(this);
            try {
                // Connects lazily on the first add, and again on the first add after the last
                // handler was removed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IVideoFileEvents_SinkHelper sinkHelper = new _IVideoFileEvents_SinkHelper();
                int cookie = 0;
                // If Advise throws, the sink never reaches the list and the finally block still
                // releases the lock.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ParsingVideoFileDelegate = newSink;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Searches linearly for the first sink whose delegate equals eventSink (same target and
        /// method) and removes only that one. A delegate added twice therefore needs two removes. A
        /// delegate that matches nothing leaves everything unchanged.
        /// </summary>
        public void remove_ParsingVideoFile(_IVideoFileEvents_ParsingVideoFileEventHandler eventSink) {
            System.Threading.Monitor.Enter(this);
            try {
                int count = m_aEventSinkHelpers.Count;
                int i = 0;
                for (
                ; (i < count); 
                i = (i + 1)) {
                    _IVideoFileEvents_SinkHelper sinkHelper = ((_IVideoFileEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                    // The null check skips sinks whose delegate was never set before Equals is
                    // called.
                    if (((sinkHelper.m_ParsingVideoFileDelegate != null) 
                                && sinkHelper.m_ParsingVideoFileDelegate.Equals(eventSink))) {
                        // The loop breaks right after this removal, so the index shift caused by
                        // RemoveAt never affects later iterations.
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // count is the list size before the removal. For example, with 3 handlers
                        // count is 3, two sinks remain and the connection stays open. With count 1
                        // the list is now empty, so the connection point is released.
                        if ((count > 1)) {
                            break;
                        }
                        // Releases this wrapper's hold on the COM connection point. Both fields
                        // are then reset so the next add runs Init again.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only stores the container. No COM call happens until the first handler is added.
        /// </summary>
        public _IVideoFileEvents_EventProvider(object container) {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
        }
     
        /// <summary>
        /// Runs the cleanup in the ~_IVideoFileEvents_EventProvider destructor, which C# exposes as
        /// the non-public instance method Finalize, by finding and invoking it through reflection.
        /// SuppressFinalize then keeps the garbage collector from running the same cleanup again.
        /// </summary>
        public void Dispose() {
            this.GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Callback interface the component fires. Being IDispatch-only, calls arrive through Invoke by
    /// DispId, so the DispIdAttribute values must match the ones the component uses.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("16B76730-E41B-4FB9-B32C-3643D6AA8391")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _IVideoFileEvents {
        
        /// <summary>
        /// DispId 1 is the component's only callback here. percent comes in, and cancel travels
        /// both ways, so a handler's change reaches the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void ParsingVideoFile([System.Runtime.InteropServices.InAttribute()] int percent, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref short cancel);
    }

    /// <summary>
    /// Mirrors the callback's signature so managed handlers can be attached. ComVisible(false)
    /// keeps it out of what COM sees.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IVideoFileEvents_ParsingVideoFileEventHandler(int percent, ref short cancel);

    /// <summary>
    /// ComEventInterfaceAttribute ties this event interface to _IVideoFileEvents and to
    /// _IVideoFileEvents_EventProvider, which is how subscriptions on the COM object reach the
    /// provider. FHidden keeps it out of type-library browsing.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IVideoFileEvents), typeof(_IVideoFileEvents_EventProvider))]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public interface _IVideoFileEvents_Event {
        
        /// <summary>
        /// Raised for each ParsingVideoFile call the component makes; the handler receives the same
        /// percent and cancel arguments.
        /// </summary>
        event _IVideoFileEvents_ParsingVideoFileEventHandler ParsingVideoFile;
    }

    internal sealed partial class _IVideoFileEvents_EventProvider {
        
        /// <summary>
        /// Explicit implementation, so the event is reachable only through an
        /// _IVideoFileEvents_Event reference. It forwards to add_ParsingVideoFile and
        /// remove_ParsingVideoFile.
        /// </summary>
        event _IVideoFileEvents_ParsingVideoFileEventHandler _IVideoFileEvents_Event.ParsingVideoFile {
            add {
                add_ParsingVideoFile(value);
            }
            remove {
                remove_ParsingVideoFile(value);
            }
        }
        
        /// <summary>
        /// Unadvises every sink still in the list and releases the connection point. The empty
        /// catch stops any COM error from leaving the finalizer, where an unhandled exception would
        /// end the process.
        /// </summary>
        ~_IVideoFileEvents_EventProvider() {
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means the provider never connected or its last handler
                // was removed, so there is nothing to disconnect.
                if ((m_ConnectionPoint != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    int i = 0;
                    for (
                    ; (i < count); 
                    i = (i + 1)) {
                        _IVideoFileEvents_SinkHelper sinkHelper = ((_IVideoFileEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                }
            }
            catch (System.Exception) {
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
    }

    /// <summary>
    /// Main interface of the component, both dual and dispatchable. The DispIdAttribute values must
    /// match the component's for late-bound calls. FNonExtensible means the component adds no
    /// members at run time beyond these.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("1E3B9A6D-1410-45AB-94A2-944D3AD87A17")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IVideoFile {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int OpenFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void CreateFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName, [System.Runtime.InteropServices.InAttribute()] int fileType);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void CloseFile();
        
        /// <summary>
        /// Returns the samples as a managed short array that the marshaler builds for each call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        short[] ReadAudio([System.Runtime.InteropServices.InAttribute()] int nSamples);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        byte[] ReadVideo();
        
        /// <summary>
        /// Receives only the address of one byte, so no buffer size is passed. The memory behind
        /// pVideo must be large enough for whatever the component writes there.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        bool ReadVideoFast([System.Runtime.InteropServices.InAttribute()] ref byte pVideo);
        
        /// <summary>
        /// The short array is passed by reference as In only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void WriteAudio([System.Runtime.InteropServices.InAttribute()] ref short[] pAudio);
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void WriteVideo([System.Runtime.InteropServices.InAttribute()] ref byte[] pVideo);
        
        /// <summary>
        /// Like ReadVideoFast, the component gets an address and no length, so the data must be
        /// contiguous from pVideo onward.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void WriteVideoFast([System.Runtime.InteropServices.InAttribute()] ref byte pVideo);
        
        /// <summary>
        /// Three ways to position: by time, by frame number and by audio sample number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void Seek([System.Runtime.InteropServices.InAttribute()] int timePos);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void SeekToFrame([System.Runtime.InteropServices.InAttribute()] int framePos);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void SeekToSample([System.Runtime.InteropServices.InAttribute()] int samplePos);
        
        /// <summary>
        /// Both setters take plain values. The audio one takes frequency and channel count; the
        /// video one takes width, height and a double frame rate.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        void SetAudioArrayFormat([System.Runtime.InteropServices.InAttribute()] int Frequency, [System.Runtime.InteropServices.InAttribute()] int Channels);
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        void SetVideoArrayFormat([System.Runtime.InteropServices.InAttribute()] int Width, [System.Runtime.InteropServices.InAttribute()] int Height, [System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        bool IsAVIFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        bool IsMPEGFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        bool IsWMVFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        bool IsQuickTimeFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        bool IsRMFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        bool IsVideoFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        void SkipVideo([System.Runtime.InteropServices.InAttribute()] int nFrames);
        
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        void SkipAudio([System.Runtime.InteropServices.InAttribute()] int nSamples);
        
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void Register([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strUser, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPassword);
        
        /// <summary>
        /// Optional with DefaultParameterValue(16), so callers that omit BitsPerSample pass 16.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        void SetAVIAudioFormatPCM(int Frequency, int Channels, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(16)] int BitsPerSample);
        
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        void SetAVIAudioFormatADPCM(int Frequency, int Channels);
        
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        void SetAVIAudioFormatALAW(int Frequency, int Channels);
        
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        void SetAVIAudioFormatULAW(int Frequency, int Channels);
        
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        void SetAVIAudioFormatGSM(int Frequency);
        
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        void SetAVIAudioFormatMP3(int Bitrate, int Frequency, int Channels);
        
        /// <summary>
        /// Width and height are passed in before the codec list is queried by count, index and FCC
        /// handler string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        void LoadAVIVideoCodecs(int Width, int Height);
        
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        int GetAVIVideoCodecCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        int GetAVIVideoCodecNum();
        
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        void SetAVIVideoCodecNum([System.Runtime.InteropServices.InAttribute()] int codecNum);
        
        /// <summary>
        /// The handler comes back as a BSTR, which the marshaler turns into a managed string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetAVIVideoCodecFCCHandler();
        
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        void ConfigureAVIVideoCodec();
        
        [System.Runtime.InteropServices.DispIdAttribute(66)]
        void SetAVIVideoFormat([System.Runtime.InteropServices.InAttribute()] int Width, [System.Runtime.InteropServices.InAttribute()] int Height, [System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        void SetAVIInputFrameRate([System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        bool IsAVIAudioVBR();
        
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        void SetMPEGAudioFormat([System.Runtime.InteropServices.InAttribute()] int audioBitrate, [System.Runtime.InteropServices.InAttribute()] int Frequency, [System.Runtime.InteropServices.InAttribute()] int Channels);
        
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        void SetMPEGVideoFormat([System.Runtime.InteropServices.InAttribute()] int MPEGVersion, [System.Runtime.InteropServices.InAttribute()] int videoBitrate, [System.Runtime.InteropServices.InAttribute()] int Width, [System.Runtime.InteropServices.InAttribute()] int Height, [System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        void SetQTAudioFormat([System.Runtime.InteropServices.InAttribute()] int Frequency, [System.Runtime.InteropServices.InAttribute()] int Channels, [System.Runtime.InteropServices.InAttribute()] int Profile);
        
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        void SetQTVideoFormat([System.Runtime.InteropServices.InAttribute()] int Width, [System.Runtime.InteropServices.InAttribute()] int Height, [System.Runtime.InteropServices.InAttribute()] double frameRate, [System.Runtime.InteropServices.InAttribute()] int Profile);
        
        /// <summary>
        /// WMV profiles can come from a file and are then selected by number, with count and name
        /// getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(80)]
        void LoadWMVProfileFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string profileFileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(81)]
        void SetWMVProfileNum([System.Runtime.InteropServices.InAttribute()] int nProfile);
        
        [System.Runtime.InteropServices.DispIdAttribute(82)]
        int GetWMVProfileNum();
        
        [System.Runtime.InteropServices.DispIdAttribute(83)]
        int GetWMVProfileCount();
        
        [System.Runtime.InteropServices.DispIdAttribute(84)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetWMVProfileName();
        
        [System.Runtime.InteropServices.DispIdAttribute(85)]
        bool IsWMVFileIndexed();
        
        [System.Runtime.InteropServices.DispIdAttribute(90)]
        void SetRMProfileNum([System.Runtime.InteropServices.InAttribute()] int nProfile);
        
        [System.Runtime.InteropServices.DispIdAttribute(91)]
        int GetRMProfileNum();
        
        [System.Runtime.InteropServices.DispIdAttribute(92)]
        int GetRMProfileCount();
        
        /// <summary>
        /// nProfile is optional and defaults to 0 when omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(93)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetRMProfileName([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(0)] int nProfile);
        
        /// <summary>
        /// Each of these five takes no file name and returns a bool for one container type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        bool IsAVIFileAvailable();
        
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        bool IsMPEGFileAvailable();
        
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        bool IsWMVFileAvailable();
        
        [System.Runtime.InteropServices.DispIdAttribute(103)]
        bool IsRMFileAvailable();
        
        [System.Runtime.InteropServices.DispIdAttribute(104)]
        bool IsQuickTimeFileAvailable();
        
        /// <summary>
        /// Gets and sets a single int; its meaning is defined by the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(108)]
        int GetCurrentVideoType();
        
        [System.Runtime.InteropServices.DispIdAttribute(109)]
        void SetCurrentVideoType([System.Runtime.InteropServices.InAttribute()] int newVal);
        
        /// <summary>
        /// Four conversions between counts and milliseconds: sample counts use an int frequency,
        /// frame counts use a double frame rate. All return int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(120)]
        int SamplesToTime([System.Runtime.InteropServices.InAttribute()] int nSamples, [System.Runtime.InteropServices.InAttribute()] int Frequency);
        
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        int TimeToSamples([System.Runtime.InteropServices.InAttribute()] int mSeconds, [System.Runtime.InteropServices.InAttribute()] int Frequency);
        
        [System.Runtime.InteropServices.DispIdAttribute(122)]
        int FramesToTime([System.Runtime.InteropServices.InAttribute()] int nFrames, [System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(123)]
        int TimeToFrames([System.Runtime.InteropServices.InAttribute()] int mSeconds, [System.Runtime.InteropServices.InAttribute()] double frameRate);
        
        [System.Runtime.InteropServices.DispIdAttribute(140)]
        int GetKeyFrameCount();
        
        /// <summary>
        /// Takes an index into the key frames and returns a frame number, while IsKeyFrame tests a
        /// frame number directly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(141)]
        int GetKeyFrameNum([System.Runtime.InteropServices.InAttribute()] int keyFrameIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(142)]
        bool IsKeyFrame([System.Runtime.InteropServices.InAttribute()] int nFrame);

        /// <summary>
        /// Name-value settings. The object is marshaled as a VARIANT, so it must be a type that
        /// converts to one.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(143)]
        void SetAdditionalParam([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ParamName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ParamValue);

        /// <summary>
        /// The result comes back as a VARIANT and is unwrapped into a managed object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(144)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetAdditionalParam([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ParamName);
    }
}
