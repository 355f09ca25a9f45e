using System;
using System.Runtime.InteropServices;

using windows_int32 = System.Int32;
using windows_uint32 = System.UInt32;

using VROverlayHandle_t = System.UInt64;
using VRNotificationId = System.UInt32;
using TrackedDeviceIndex_t = System.UInt32;
using TrackedDeviceProperty = System.UInt32;
using TrackedPropertyError = System.UInt32;
using Compositor_OverlaySettings = System.UInt32;
using glSharedTextureHandle_t = System.IntPtr;
using glInt_t = System.Int32;
using glUInt_t = System.UInt32;

// helper types
using HmdError = System.UInt32;
using EVROverlayError = System.UInt32;

namespace Valve.VR
{
    /// <summary>
    /// Sequential layout keeps the field order equal to that of the native context, which is read
    /// by position; reordering the fields breaks the mapping.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COpenVRContext
    {
        public IntPtr m_pVRSystem;
        public IntPtr m_pVRChaperone;
        public IntPtr m_pVRChaperoneSetup;
        public IntPtr m_pVRCompositor;
        public IntPtr m_pVROverlay;
        public IntPtr m_pVRRenderModels;
        public IntPtr m_pVRExtendedDisplay;
        public IntPtr m_pVRSettings;
        public IntPtr m_pVRApplications;
    }

    /// <summary>
    /// Key and value are raw native pointers, not managed strings, and have to be marshalled before
    /// use.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AppOverrideKeys_t
    {
        public IntPtr pchKey;
        public IntPtr pchValue;
    }


    /// <summary>
    /// The values start at 1, so default(EChaperoneConfigFile) is 0 and names no member.
    /// </summary>
    public enum EChaperoneConfigFile
    {
        Live = 1,
        Temp = 2,
    };

    /// <summary>
    /// Sequential layout holds six floats in red, green and blue pairs: 6 × 4 = 24 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DistortionCoordinates_t
    {
        public float rfRed0;
        public float rfRed1;
        public float rfGreen0;
        public float rfGreen1;
        public float rfBlue0;
        public float rfBlue1;
    }

    /// <summary>
    /// This is a flag value; no other bits are defined here.
    /// </summary>
    public enum EChaperoneImportFlags
    {
        EChaperoneImport_BoundsOnly = 0x0001,
    }

	public enum ECollisionBoundsStyle
	{
		COLLISION_BOUNDS_STYLE_BEGINNER=0,
		COLLISION_BOUNDS_STYLE_INTERMEDIATE,
		COLLISION_BOUNDS_STYLE_SQUARES,
		COLLISION_BOUNDS_STYLE_ADVANCED,
		COLLISION_BOUNDS_STYLE_NONE,
		/// <summary>
		/// COUNT comes after the real styles and equals their number, 5; it is not a style itself.
		/// </summary>
		COLLISION_BOUNDS_STYLE_COUNT
	}

    public enum EVRApplicationType
    {
        VRApplication_Other = 0,
        VRApplication_Scene = 1, // <-- The app is an active application; to be used as the active scene in the background.
        VRApplication_Overlay = 2, // <-- Shows UI to the user; doesn't render.
        VRApplication_Background = 3, // <-- No scene or overlay support
        VRApplication_Utility = 4, // <-- Init should not try to load any drivers. The application needs access to utility interfaces (like IVRSettings and IVRApplications) but not hardware.
        VRApplication_VRMonitor = 5, // <-- Reserved for vrmonitor
    };

    /// <summary>
    /// The values are spaced in groups of ten and have to match the native numbers exactly, so they
    /// must not be renumbered.
    /// </summary>
    public enum EVRApplicationTransitionState
    {
        VRApplicationTransition_None = 0,

        VRApplicationTransition_OldAppQuitSent = 10,
        VRApplicationTransition_WaitingForExternalLaunch = 11,

        VRApplicationTransition_NewAppLaunched = 20,
    };

    public enum ETrackedControllerRole
    {
        /// <summary>
        /// Invalid is 0, so an unset role reads as Invalid.
        /// </summary>
        Invalid = 0,    // Invalid value for controller type.
        LeftHand = 1,   // Tracked device associated with the left hand.
        RightHand = 2,  // Tracked device associated with the right hand.
    }

    /// <summary>
    /// The values are not contiguous: 3 is unused and Other is 1000, so they cannot serve as array
    /// indices.
    /// </summary>
    public enum ETrackedDeviceClass
    {
        Invalid = 0,        // the ID was not valid.
        HMD = 1,            // Head-Mounted Displays
        Controller = 2,     // Tracked controllers
        TrackingReference = 4, // Camera and base stations that serve as tracking reference points
        Other = 1000,
    };

    /// <summary>
    /// The hundreds digit gives the phase: 1 is uninitialised, the 100s are calibrating and the
    /// 200s are running.
    /// </summary>
    public enum ETrackingResult
    {
        Uninitialized = 1,

        Calibrating_InProgress = 100,
        Calibrating_OutOfRange = 101,

        Running_OK = 200,
        Running_OutOfRange = 201,
    };

    public enum ETrackingUniverseOrigin
    {
        TrackingUniverseSeated = 0,             // Tracking system with 0 at the calibrated seated standing origin
        TrackingUniverseStanding = 1,           // Tracking system with 0 at the calibrated floor origin
        TrackingUniverseRawAndUncalibrated = 2, // Tracking system with 0 position/orientation being wherever the hmd is on start
    }

    public enum EVRComponentProperty
    {
        /// <summary>
        /// These are bit flags that combine with |, e.g. IsVisible | IsPressed = 2 + 8 = 10.
        /// </summary>
        IsStatic = 1 << 0,
        IsVisible = 1 << 1,
        IsTouched = 1 << 2,
        IsPressed = 1 << 3,
        IsScrolled = 1 << 4,
    }

    public enum EOverlayDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        /// <summary>
        /// Count is the number of directions, 4, not a direction.
        /// </summary>
        Count = 4,
    }

    public enum EDeviceActivityLevel
    {
        /// <summary>
        /// Unknown is -1, so default(EDeviceActivityLevel) is Idle, not Unknown.
        /// </summary>
        k_EDeviceActivityLevel_Unknown = -1,

        k_EDeviceActivityLevel_Idle = 0,
        k_EDeviceActivityLevel_UserInteraction = 1,
        k_EDeviceActivityLevel_UserInteraction_Timeout = 2,
        k_EDeviceActivityLevel_Standby = 3,
    };

    public enum EVRControllerAxisType
    {
        k_eControllerAxis_None = 0,
        k_eControllerAxis_TrackPad = 1,
        k_eControllerAxis_Joystick = 2,
        k_eControllerAxis_Trigger = 3, // Analog Trigger (Bumper)
    }

    public enum EVRControllerEventOutputType
    {
        ControllerEventOutput_OSEvents = 0,
        ControllerEventOutput_VREvents = 1,
    }

    public enum EColorSpace
    {
        Auto = 0,   // Assumes 'gamma' for 8-bit per component formats, otherwise 'linear'.  This mode is killed but sill declared to prevent old clients that
                    // still set the color space to 'auto' from breaking.
        Gamma = 1,  // Texture data can be displayed directly on the display without any conversion (a.k.a. display native format).
        Linear = 2, // Texture data will be converted from linear to display native format on scan out.
    }

    public enum EGamepadTextInputLineMode
    {
        k_EGamepadTextInputLineModeSingleLine = 0,
        k_EGamepadTextInputLineModeMultipleLines = 1,
    }

    public enum EGamepadTextInputMode
    {
        k_EGamepadTextInputModeNormal = 0,
        k_EGamepadTextInputModePassword = 1,
        k_EGamepadTextInputModeSubmit = 2,
    }

    public enum EGraphicsAPIConvention
    {
        API_DirectX = 0,
        API_OpenGL = 1,
    }
}
