namespace iTunesLib {
    using System.Runtime.InteropServices;
		using System;

    // Interface: IITTrack
    [ComImport()]
    [TypeIdentifier()]
    [Guid("4CB0915D-1E54-4727-BAF3-CE6CC9A225A1")]
    public interface IITTrack : IITObject {
        [DispId(1610743809)]
        string Name {
            [DispId(1610743809)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1610743809)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(1610809349)]
        string Album {
            [DispId(1610809349)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1610809349)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(1610809351)]
        string Artist {
            [DispId(1610809351)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1610809351)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// The plugin passes this value straight into TrackInfo.Duration without converting it.
        /// </summary>
        [DispId(1610809367)]
        int Duration {
            [DispId(1610809367)]
            get;
        }
				
        /// <summary>
        /// The value is turned into a string for TrackInfo.TrackNo.
        /// </summary>
        [DispId(1610809394)]
        int TrackNumber {
            [DispId(1610809394)]
            get;
            [DispId(1610809394)]
            [param: In()]
            set;
        }
				
        // Property
        [DispId(1610809400)]
        IITArtworkCollection Artwork {
            [DispId(1610809400)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    // Interface: IITArtwork
    [ComImport()]
    [TypeIdentifier()]
    [Guid("D0A6C1F8-BF3D-4CD8-AC47-FE32BDD17257")]
    public interface IITArtwork {
        /// <summary>
        /// The player writes the image to the path given; the plugin supplies the file extension
        /// itself and relies on Format for the image type.
        /// </summary>
        [DispId(1610743810)]
        void SaveArtworkToFile([In()][MarshalAs(UnmanagedType.BStr)] string filePath);
        
        // Property
        [DispId(1610743811)]
        ITArtworkFormat Format {
            [DispId(1610743811)]
            get;
        }
    }
    
    // Interface: IITArtworkCollection
    [ComImport()]
    [TypeIdentifier()]
    [Guid("BF2742D7-418C-4858-9AF9-2981B062D23E")]
    public interface IITArtworkCollection : System.Collections.IEnumerable {
        
        // Default Property
        [DispId(0)] // DISPID_VALUE: this is an indexer or default value property
        IITArtwork this[[In()] int Index] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
				
        // Property
        [DispId(1610743808)]
        int Count {
            [DispId(1610743808)]
            get;
        }
    }

    // Enum: ITArtworkFormat
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib.ITArtworkFormat")]
    [Guid("269E36A5-1728-46E4-BF04-93032C3DD51C")]
    public enum ITArtworkFormat {
        /// <summary>
        /// Only JPEG, PNG and BMP map to a file extension; Unknown or any other value skips saving
        /// the artwork.
        /// </summary>
        ITArtworkFormatUnknown = 0,
        ITArtworkFormatJPEG = 1,
        ITArtworkFormatPNG = 2,
        ITArtworkFormatBMP = 3,
    }

    // Enum: ITPlayerState
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib.ITPlayerState")]
    [Guid("3D502ACA-B474-4640-A2A4-C149538345EC")]
    public enum ITPlayerState {
        ITPlayerStateStopped = 0,
        /// <summary>
        /// Only this value is treated as playing, both by IsPlaying and by the SwitchPlay
        /// toggle.
        /// </summary>
        ITPlayerStatePlaying = 1,
        ITPlayerStateFastForward = 2,
        ITPlayerStateRewind = 3,
    }

    // Delegate: _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib._IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler")]
    public delegate void _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler();

    // Delegate: _IiTunesEvents_OnQuittingEventEventHandler
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib._IiTunesEvents_OnQuittingEventEventHandler")]
    public delegate void _IiTunesEvents_OnQuittingEventEventHandler();

    // Delegate: _IiTunesEvents_OnPlayerPlayEventEventHandler
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib._IiTunesEvents_OnPlayerPlayEventEventHandler")]
    public delegate void _IiTunesEvents_OnPlayerPlayEventEventHandler([In()][MarshalAs(UnmanagedType.Struct)] object iTrack);

    // Delegate: _IiTunesEvents_OnPlayerStopEventEventHandler
    [TypeIdentifier("9e93c96f-cf0d-43f6-8ba8-b807a3370712", "iTunesLib._IiTunesEvents_OnPlayerStopEventEventHandler")]
    public delegate void _IiTunesEvents_OnPlayerStopEventEventHandler([In()][MarshalAs(UnmanagedType.Struct)] object iTrack);

}
