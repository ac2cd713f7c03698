/*
 * Declares a catalogue of simulator dataref descriptors. Each public static property is
 * expression-bodied, so every read builds a new DataRefElement holding four values: a path string,
 * a units label, a description and a Frequency. The only shared state is DefaultFrequency. Its
 * current value is copied into Frequency when a property is read, so elements fetched before that
 * field changes keep the old value. The first properties name generic sim/flightmodel2 and
 * sim/graphics/VR paths. The rest name AirbusFBW and ckpt paths for overhead switches and lamps,
 * the two radio panels, the transponder, the ECAM keys, the side-stick lamps and display
 * brightness. Many paths end in a bracketed index that picks one element of an array dataref, so
 * several properties share one array and differ only in that index.
 */
namespace XPlaneConnector.DataRefs
{
    public sealed partial class DataRefs
    {
        /// <summary>
        /// Default frequency for all data refs
        /// </summary>
        private static int DefaultFrequency;

        /// <summary>
        /// Deflection of the aileron from set #1 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingAileron1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/aileron1_deg",
            Units = "degrees",
            Description = "Deflection of the aileron from set #1 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the aileron from set #2 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingAileron2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/aileron2_deg",
            Units = "degrees",
            Description = "Deflection of the aileron from set #2 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the roll-spoilerfrom set #1 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingSpoiler1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/spoiler1_deg",
            Units = "degrees",
            Description = "Deflection of the roll-spoilerfrom set #1 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the roll-spoilerfrom set #1 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingSpoiler2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/spoiler2_deg",
            Units = "degrees",
            Description = "Deflection of the roll-spoilerfrom set #1 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the yaw-brake on this wing. A yaw-brake is a set of spoilers on the top and bottom of the wing that split open symmetrically to drag that wing aft and yaw the plane. They are used on the B-2, for example.
        /// </summary>
        public static DataRefElement Flightmodel2WingYawbrakeDeg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/yawbrake_deg",
            Units = "degrees",
            Description = "Deflection of the yaw-brake on this wing. A yaw-brake is a set of spoilers on the top and bottom of the wing that split open symmetrically to drag that wing aft and yaw the plane. They are used on the B-2, for example.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the elevator from set #1 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingElevator1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elevator1_deg",
            Units = "degrees",
            Description = "Deflection of the elevator from set #1 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the elevator from set #2 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingElevator2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elevator2_deg",
            Units = "degrees",
            Description = "Deflection of the elevator from set #2 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the rudder from set #1 on this wing. Degrees, positive is trailing-edge right.
        /// </summary>
        public static DataRefElement Flightmodel2WingRudder1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/rudder1_deg",
            Units = "degrees",
            Description = "Deflection of the rudder from set #1 on this wing. Degrees, positive is trailing-edge right.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the rudder from set #2 on this wing. Degrees, positive is trailing-edge right.
        /// </summary>
        public static DataRefElement Flightmodel2WingRudder2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/rudder2_deg",
            Units = "degrees",
            Description = "Deflection of the rudder from set #2 on this wing. Degrees, positive is trailing-edge right.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the flap from set #1 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingFlap1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/flap1_deg",
            Units = "degrees",
            Description = "Deflection of the flap from set #1 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the flap from set #2 on this wing. Degrees, positive is trailing-edge down.
        /// </summary>
        public static DataRefElement Flightmodel2WingFlap2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/flap2_deg",
            Units = "degrees",
            Description = "Deflection of the flap from set #2 on this wing. Degrees, positive is trailing-edge down.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the speedbrakes from set #1 on this wing.
        /// </summary>
        public static DataRefElement Flightmodel2WingSpeedbrake1Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/speedbrake1_deg",
            Units = "degrees",
            Description = "Deflection of the speedbrakes from set #1 on this wing.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Deflection of the speedbrakes from set #2 on this wing. 
        /// </summary>
        public static DataRefElement Flightmodel2WingSpeedbrake2Deg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/speedbrake2_deg",
            Units = "degrees",
            Description = "Deflection of the speedbrakes from set #2 on this wing.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Degrees of deflection of a line from the wing root (extended to the plane centerline) to the tip. 
        /// </summary>
        public static DataRefElement Flightmodel2WingWingTipDeflectionDeg => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/wing_tip_deflection_deg",
            Units = "degrees",
            Description = "Degrees of deflection of a line from the wing root (extended to the plane centerline) to the tip.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Strength of wing condensation for this wing, 0 is none, 1 = max
        /// </summary>
        public static DataRefElement Flightmodel2WingWingCondensationRatio => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/wing_condensation_ratio",
            Units = "ratio",
            Description = "Strength of wing condensation for this wing, 0 is none, 1 = max",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Strength of wing tip vapor trail for this wing, 0 is none, 1 = max
        /// </summary>
        public static DataRefElement Flightmodel2WingWingTipCondensationRatio => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/wing_tip_condensation_ratio",
            Units = "ratio",
            Description = "Strength of wing tip vapor trail for this wing, 0 is none, 1 = max",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Width of chord at the MAC.
        /// </summary>
        public static DataRefElement Flightmodel2WingElementsElementMACMtr => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elements/element_MAC_mtr",
            Units = "meters",
            Description = "Width of chord at the MAC.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        ///  per element surface area
        /// </summary>
        public static DataRefElement Flightmodel2WingElementsElementSurfaceAreaMtrSq => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elements/element_surface_area_mtr_sq",
            Units = "square_meters",
            Description = "per element surface area",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Per element condensation ratio
        /// </summary>
        public static DataRefElement Flightmodel2WingElementsElementCondensationRatio => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elements/element_condensation_ratio",
            Units = "ratio",
            Description = "Per element condensation ratio",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Per element - is this element stalled?
        /// </summary>
        public static DataRefElement Flightmodel2WingElementsElementIsStalled => new DataRefElement()
        {
            DataRef = "sim/flightmodel2/wing/elements/element_is_stalled",
            Units = "boolean",
            Description = "Per element - is this element stalled?",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: the X deflection (or axis deflection) of each axis on the controller.
        /// </summary>
        public static DataRefElement GraphicsVRButtonAxisX => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/button_axis_x",
            Units = "Ratio",
            Description = "For OBJs used to draw VR controllers: the X deflection (or axis deflection) of each axis on the controller.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: for 2-d thumb sticks or dpads, this is the second axis.
        /// </summary>
        public static DataRefElement GraphicsVRButtonAxisY => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/button_axis_y",
            Units = "Ratio",
            Description = "For OBJs used to draw VR controllers: for 2-d thumb sticks or dpads, this is the second axis.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: button status of each button on the controller.
        /// </summary>
        public static DataRefElement GraphicsVRButtonDown => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/button_down",
            Units = "Boolean",
            Description = "For OBJs used to draw VR controllers: button status of each button on the controller.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: Level of back lighting on the controller.
        /// </summary>
        public static DataRefElement GraphicsVRBacklightLevel => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/backlight_level",
            Units = "Ratio",
            Description = "For OBJs used to draw VR controllers: Level of back lighting on the controller.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: Level of lighting on the tip of the controller.
        /// </summary>
        public static DataRefElement GraphicsVRSeekerLightLevel => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/seeker_light_level",
            Units = "Ratio",
            Description = "For OBJs used to draw VR controllers: Level of lighting on the tip of the controller.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// For OBJs used to draw VR controllers: Level of lighting on the D-Pad/joystick part of the controller.
        /// </summary>
        public static DataRefElement GraphicsVRTouchSpotLightLevel => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/touch_spot_light_level",
            Units = "Ratio",
            Description = "For OBJs used to draw VR controllers: Level of lighting on the D-Pad/joystick part of the controller.",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// True if VR is enabled, false if it is disabled
        /// </summary>
        public static DataRefElement GraphicsVREnabled => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/enabled",
            Units = "Boolean",
            Description = "True if VR is enabled, false if it is disabled",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// True if the 3-d VR mouse is in use
        /// </summary>
        public static DataRefElement GraphicsVRUsing3DMouse => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/using_3d_mouse",
            Units = "Boolean",
            Description = "True if the 3-d VR mouse is in use",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// True if the user is teleporting outside the aircraft.  In this case the pilot's head position is not reliable - use the regular camera location
        /// </summary>
        public static DataRefElement GraphicsVRTeleportOnGround => new DataRefElement()
        {
            DataRef = "sim/graphics/VR/teleport_on_ground",
            Units = "Boolean",
            Description = "True if the user is teleporting outside the aircraft.  In this case the pilot's head position is not reliable - use the regular camera location",
            Frequency = DefaultFrequency
        };
        
        /// <summary>
        /// overhead integ lt value
        /// </summary>
        public static DataRefElement TolisA320OVHOverheadIntegLt =>
            new DataRefElement()
            {
                DataRef = "ckpt/brt/overhead",
                Units = "float",
                Description = "overhead integ lt value",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// battery 1 volts
        /// </summary>
        public static DataRefElement TolisA320OVHBatVolts1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/BatVolts[0]",
                Units = "float",
                Description = "battery 1 volts",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// battery 2 volts
        /// </summary>
        public static DataRefElement TolisA320OVHBatVolts2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/BatVolts[1]",
                Units = "float",
                Description = "battery 2 volts",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// Reads element 0 of IRSwitchArray as a Boolean. The IR1, IR2 and IR3 switch properties
        /// map to indices 0, 1 and 2, though they are declared in the order 1, 3, 2, so match them
        /// by index, not by file position. Units labels across this file are free text that varies
        /// in case (float and Float, Ratio and ratio, Boolean and boolean), so an ordinal string
        /// comparison treats those spellings as different.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR1_Switch =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRSwitchArray[0]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The IR1 lamp comes from IRLights rather than IRSwitchArray, at the same index 0 as the
        /// IR1 switch above.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR1_Lights =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRLights[0]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// IR3 uses index 2 of IRSwitchArray. With IR1 at 0 and IR2 at 1, the index is always the
        /// IR number minus one.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR3_Switch =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRSwitchArray[2]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// IRLights index 2, again the IR number minus one, matching TolisA320OVH_IR3_Switch.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR3_Lights =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRLights[2]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The IR2 switch sits at IRSwitchArray index 1 even though it is declared after IR3. Each
        /// property stands alone, so moving declarations changes no path.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR2_Switch =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRSwitchArray[1]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// IRLights index 1 for IR2, which completes the three switch and lamp pairs at indices 0
        /// to 2.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR2_Lights =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/IRLights[1]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// Reads element 12 of OHPLightsATA34_Raw. The IR, TERR, SYS, GS and FLAP lamp properties
        /// below use 6 to 11, 13 to 15, 17, 26 and 27 of the same array, so index 12 belongs to
        /// this property alone. Its units say Boolean, while every other property reading this
        /// array says Float.
        /// </summary>
        public static DataRefElement TolisA320OVH_ADIRS_ON_BAT =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[12]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The left pumps read FuelAutoPumpSDArray indices 0 and 1 and the right pumps read 2 and
        /// 3, all declared Integer. The center pumps use a different array, FuelOHPArray.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_LEFT_1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelAutoPumpSDArray[0]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The second left pump is at FuelAutoPumpSDArray index 1, directly after the first.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_LEFT_2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelAutoPumpSDArray[1]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Unlike the left and right pumps, center pump 1 reads FuelOHPArray at index 2. Center and
        /// wing pump values therefore come from two arrays whose indices do not line up.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_CENTER_1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelOHPArray[2]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Center pump 2 reads FuelOHPArray index 3, following center pump 1 at 2.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_CENTER_2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelOHPArray[3]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Right pump 1 takes FuelAutoPumpSDArray index 2, continuing after the two left entries at
        /// 0 and 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_RIGHT_1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelAutoPumpSDArray[2]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Right pump 2 is at index 3, the highest of the four FuelAutoPumpSDArray entries used in
        /// this file.
        /// </summary>
        public static DataRefElement TolisA320OVH_FUEL_RIGHT_2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelAutoPumpSDArray[3]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// This group reads GPWSSwitchArray at four indices: 4 for TERR, 0 for SYS, 1 for GS and 3
        /// for LDGFLAP3. None of them reads index 2, and each is declared Boolean.
        /// </summary>
        public static DataRefElement TolisA320OVH_GPWS_TERR =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/GPWSSwitchArray[4]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The SYS switch reads GPWSSwitchArray index 0, although it is declared after TERR at
        /// index 4.
        /// </summary>
        public static DataRefElement TolisA320OVH_GPWS_SYS =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/GPWSSwitchArray[0]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The GS switch reads GPWSSwitchArray index 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_GPWS_GS =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/GPWSSwitchArray[1]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The LDGFLAP3 switch reads GPWSSwitchArray index 3.
        /// </summary>
        public static DataRefElement TolisA320OVH_GPWS_LDGFLAP3 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/GPWSSwitchArray[3]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// Reads the whole ENG1AILights dataref with no index suffix, as an Integer. The engine 2
        /// counterpart is a separate path, not a second array element.
        /// </summary>
        public static DataRefElement TolisA320OVH_antiiceENG1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/ENG1AILights",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// ENG2AILights is read as an Integer, a path separate from ENG1AILights.
        /// </summary>
        public static DataRefElement TolisA320OVH_antiiceENG2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/ENG2AILights",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// APUMaster is a scalar dataref with no index, read as an Integer.
        /// </summary>
        public static DataRefElement TolisA320OVH_apumaster =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/APUMaster",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Element 12 of OHPLightsATA31_Raw, declared Float. The ECAM key lamps near the end of the
        /// file read indices 30 to 43 of the same array.
        /// </summary>
        public static DataRefElement TolisA320OVH_emerexit =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA31_Raw[12]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// APUStarter is a scalar dataref read as an Integer.
        /// </summary>
        public static DataRefElement TolisA320OVH_start =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/APUStarter",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Although the property name contains "start", the path it reads is APUAvail, not
        /// APUStarter.
        /// </summary>
        public static DataRefElement TolisA320OVH_availstart =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/APUAvail",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Element 0 of FuelXFVOHPArray. The lamp properties TolisA320OVH_XFEED_dolny and
        /// TolisA320OVH_XFEED_gorny read OHPLightsATA28_Raw at 14 and 15 instead.
        /// </summary>
        public static DataRefElement TolisA320OVH_xfeed =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/FuelXFVOHPArray[0]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// BatOHPArray index 0 for battery 1, as a Boolean. The voltages come from BatVolts further
        /// up, a different array with the same 0 and 1 numbering.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/BatOHPArray[0]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// BatOHPArray index 1 for battery 2, one above battery 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/BatOHPArray[1]",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// AnnunMode is a scalar read as an Integer, so consumers receive the mode as a number
        /// rather than a flag.
        /// </summary>
        public static DataRefElement TolisA320OVH_annlt_test =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/AnnunMode",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Reads OHPBrightnessLevel as a Float. The two overhead integ lt properties read a
        /// different path, ckpt/brt/overhead, with lowercase float units.
        /// </summary>
        public static DataRefElement TolisA320OVH_integltset =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPBrightnessLevel",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// overhead integ lt value
        /// </summary>
        public static DataRefElement OverheadIntegLt =>
            new DataRefElement()
            {
                DataRef = "ckpt/brt/overhead",
                Units = "float",
                Description = "overhead integ lt value",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// Pack1SwitchIllum is declared Boolean here. The PACK1 lamp pair further down reads Float
        /// elements 6 and 7 of OHPLightsATA21_Raw.
        /// </summary>
        public static DataRefElement TolisA320OVH_pack1 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/Pack1SwitchIllum",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Pack2SwitchIllum is declared Boolean. The matching Float lamp pair is OHPLightsATA21_Raw
        /// 8 and 9.
        /// </summary>
        public static DataRefElement TolisA320OVH_pack2 =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/Pack2SwitchIllum",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// APUBleedSwitch is declared Boolean. The APU_BLEED lamp pair reads OHPLightsATA21_Raw 4
        /// and 5.
        /// </summary>
        public static DataRefElement TolisA320OVH_apubleed =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/APUBleedSwitch",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// CrewOxySwitch is declared Boolean. Only TolisA320OVH_CREW_dolny, at OHPLightsATA35_Raw
        /// index 1, reads a lamp from that array.
        /// </summary>
        public static DataRefElement TolisA320OVH_oxycrew =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/CrewOxySwitch",
                Units = "Boolean",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// WAILights is a scalar read as an Integer. The WING lamp pair reads OHPLightsATA30_Raw 0
        /// and 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_wingantiice =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/WAILights",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Has the same path as TolisA320OVH_navlights, ckpt/oh/navLight/anim, with the same
        /// Integer units and empty description. Elements from either property therefore carry
        /// identical fields apart from Frequency timing.
        /// </summary>
        public static DataRefElement TolisA320OVH_navanim =>
            new DataRefElement()
            {
                DataRef = "ckpt/oh/navLight/anim",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Matches TolisA320OVH_navanim field for field. Editing the path here does not change that
        /// property, because each builds its own element.
        /// </summary>
        public static DataRefElement TolisA320OVH_navlights =>
            new DataRefElement()
            {
                DataRef = "ckpt/oh/navLight/anim",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// ExtPowOHPArray index 0, read as an Integer. The EXTPWR lamp pair reads
        /// OHPLightsATA24_Raw 6 and 7.
        /// </summary>
        public static DataRefElement TolisA320OVH_extpower =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/ExtPowOHPArray[0]",
                Units = "Integer",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// Most _dolny and _gorny pairs take consecutive indices of one OHPLightsATA*_Raw array,
        /// with _dolny at the lower one. IR1 here uses 6 and 7 of OHPLightsATA34_Raw. The BAT1 and
        /// BAT2 pairs reverse this order. Every _dolny and _gorny property is declared Float.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR1_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[6]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// IR1 gorny is at index 7, one above its _dolny.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR1_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[7]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The IR2 pair continues the sequence at 8 and 9.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR2_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[8]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// IR2 gorny is at index 9.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR2_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[9]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The IR3 pair is at 10 and 11. Index 12, right after, is taken by the Boolean
        /// TolisA320OVH_ADIRS_ON_BAT.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR3_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[10]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// IR3 gorny is at index 11, the last of the three IR pairs.
        /// </summary>
        public static DataRefElement TolisA320OVH_IR3_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[11]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The TERR pair jumps to 26 and 27, well past the 13 to 17 block used by SYS, GS and FLAP.
        /// </summary>
        public static DataRefElement TolisA320OVH_TERR_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[26]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// TERR gorny is at index 27, the highest OHPLightsATA34_Raw index read in this file.
        /// </summary>
        public static DataRefElement TolisA320OVH_TERR_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[27]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The SYS pair is at 13 and 14. Here _dolny takes an odd index, so parity does not decide
        /// which member is which.
        /// </summary>
        public static DataRefElement TolisA320OVH_SYS_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[13]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// SYS gorny is at index 14.
        /// </summary>
        public static DataRefElement TolisA320OVH_SYS_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[14]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// GS has only a _dolny property, at index 15. No property reads index 16.
        /// </summary>
        public static DataRefElement TolisA320OVH_GS_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[15]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// FLAP likewise has a single _dolny property, at index 17.
        /// </summary>
        public static DataRefElement TolisA320OVH_FLAP_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA34_Raw[17]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// The OHPLightsATA28_Raw pairs are LTK1 0/1, LTK2 2/3, CTR_L 4/5, CTR_R 6/7, RTK1 8/9,
        /// RTK2 10/11 and XFEED 14/15, so 12 and 13 are unread. XFEED is declared before CTR_R, so
        /// follow the indices, not the file order.
        /// </summary>
        public static DataRefElement TolisA320OVH_LTK1_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[0]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// LTK1 gorny is at index 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_LTK1_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[1]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };

        /// <summary>
        /// LTK2 dolny is at index 2.
        /// </summary>
        public static DataRefElement TolisA320OVH_LTK2_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[2]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// LTK2 gorny is at index 3.
        /// </summary>
        public static DataRefElement TolisA320OVH_LTK2_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[3]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// CTR_L dolny is at index 4.
        /// </summary>
        public static DataRefElement TolisA320OVH_CTR_L_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[4]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// CTR_L gorny is at index 5.
        /// </summary>
        public static DataRefElement TolisA320OVH_CTR_L_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[5]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// XFEED dolny is at index 14, declared between CTR_L and CTR_R even though its index comes
        /// after RTK2's 11.
        /// </summary>
        public static DataRefElement TolisA320OVH_XFEED_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[14]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// XFEED gorny is at index 15.
        /// </summary>
        public static DataRefElement TolisA320OVH_XFEED_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[15]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// CTR_R dolny is at index 6, resuming the run after CTR_L's 4 and 5.
        /// </summary>
        public static DataRefElement TolisA320OVH_CTR_R_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[6]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// CTR_R gorny is at index 7.
        /// </summary>
        public static DataRefElement TolisA320OVH_CTR_R_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[7]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// RTK1 dolny is at index 8.
        /// </summary>
        public static DataRefElement TolisA320OVH_RTK1_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[8]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// RTK1 gorny is at index 9.
        /// </summary>
        public static DataRefElement TolisA320OVH_RTK1_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[9]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// RTK2 dolny is at index 10.
        /// </summary>
        public static DataRefElement TolisA320OVH_RTK2_dolny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[10]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// RTK2 gorny is at index 11, which ends the unbroken 0 to 11 run.
        /// </summary>
        public static DataRefElement TolisA320OVH_RTK2_gorny =>
            new DataRefElement()
            {
                DataRef = "AirbusFBW/OHPLightsATA28_Raw[11]",
                Units = "Float",
                Description = "",
                Frequency = DefaultFrequency
            };
        /// <summary>
        /// The EXTPWR pair takes OHPLightsATA24_Raw 6 and 7. The battery lamps follow at 8 to 11.
        /// </summary>
        public static DataRefElement TolisA320OVH_EXTPWR_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[6]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// EXTPWR gorny is at index 7.
        /// </summary>
        public static DataRefElement TolisA320OVH_EXTPWR_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[7]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// BAT1_dolny takes the higher index 9 and BAT1_gorny the lower 8, the reverse of the usual
        /// pairing. The same swap holds for BAT2 at 11 and 10, so keep it in mind when adding or
        /// renumbering these entries.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT1_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[9]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// BAT1 gorny is at index 8, one below its _dolny.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT1_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[8]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// BAT2 dolny is at index 11, the higher of its pair.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT2_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[11]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// BAT2 gorny is at index 10.
        /// </summary>
        public static DataRefElement TolisA320OVH_BAT2_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA24_Raw[10]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// OHPLightsATA30_Raw holds three pairs in order: WING 0/1, ENG1 2/3 and ENG2 4/5.
        /// </summary>
        public static DataRefElement TolisA320OVH_WING_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[0]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// WING gorny is at index 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_WING_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[1]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// ENG1 dolny is at index 2.
        /// </summary>
        public static DataRefElement TolisA320OVH_ENG1_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[2]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// ENG1 gorny is at index 3.
        /// </summary>
        public static DataRefElement TolisA320OVH_ENG1_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[3]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// ENG2 dolny is at index 4.
        /// </summary>
        public static DataRefElement TolisA320OVH_ENG2_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[4]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// ENG2 gorny is at index 5, the last OHPLightsATA30_Raw entry used.
        /// </summary>
        public static DataRefElement TolisA320OVH_ENG2_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA30_Raw[5]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// CREW has a single _dolny property, at OHPLightsATA35_Raw index 1. No property reads
        /// index 0 of that array.
        /// </summary>
        public static DataRefElement TolisA320OVH_CREW_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA35_Raw[1]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// OHPLightsATA21_Raw holds APU_BLEED 4/5, PACK1 6/7 and PACK2 8/9. The PACK pairs are
        /// declared first although their indices are higher.
        /// </summary>
        public static DataRefElement TolisA320OVH_PACK1_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[6]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// PACK1 gorny is at index 7.
        /// </summary>
        public static DataRefElement TolisA320OVH_PACK1_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[7]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// PACK2 dolny is at index 8.
        /// </summary>
        public static DataRefElement TolisA320OVH_PACK2_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[8]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// PACK2 gorny is at index 9.
        /// </summary>
        public static DataRefElement TolisA320OVH_PACK2_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[9]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// APU_BLEED dolny is at index 4, the lowest index of this group.
        /// </summary>
        public static DataRefElement TolisA320OVH_APU_BLEED_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[4]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// APU_BLEED gorny is at index 5.
        /// </summary>
        public static DataRefElement TolisA320OVH_APU_BLEED_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA21_Raw[5]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// OHPLightsATA49_Raw holds MASTER_SW at 0/1, then START at 2/3.
        /// </summary>
        public static DataRefElement TolisA320OVH_MASTER_SW_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA49_Raw[0]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// MASTER_SW gorny is at index 1.
        /// </summary>
        public static DataRefElement TolisA320OVH_MASTER_SW_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA49_Raw[1]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// START dolny is at index 2.
        /// </summary>
        public static DataRefElement TolisA320OVH_START_dolny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA49_Raw[2]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };
        /// <summary>
        /// START gorny is at index 3.
        /// </summary>
        public static DataRefElement TolisA320OVH_START_gorny => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA49_Raw[3]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// ENG1 fire pushbutton lamp, OHPLightsATA26_Raw at index 0.
        /// </summary>
        public static DataRefElement TolisA320OVH_firetest_eng1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA26_Raw[0]",
            Units = "Float",
            Description = "",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Shares OHPLightsATA26_Raw with the ENG1 lamp at 0 and the APU lamp at 20, reading index
        /// 5.
        /// </summary>
        public static DataRefElement TolisA320OVH_firetest_eng2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA26_Raw[5]",
            Units = "Float",
            Description = "ENG2 fire pushbutton lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Index 20 of OHPLightsATA26_Raw, the highest of the three fire lamp indices.
        /// </summary>
        public static DataRefElement TolisA320OVH_firetest_apu => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA26_Raw[20]",
            Units = "Float",
            Description = "APU fire pushbutton lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// HydOHPArray index 3, read as an Integer. A nonzero value is whatever state the dataref
        /// reports beyond the off value given in the description.
        /// </summary>
        public static DataRefElement TolisA320OVH_yellowelecpump => new DataRefElement()
        {
            DataRef = "AirbusFBW/HydOHPArray[3]",
            Units = "Integer",
            Description = "Yellow electric pump switch, 0 = off",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP1 lamps read RMP1Lights_Raw at 1 to 8 and then 10 to 13. These properties have no 1
        /// in their names, although they read RMP1 paths, while the second panel's properties say
        /// RMP2.
        /// </summary>
        public static DataRefElement TolisA320_RMP_VHF1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[1]",
            Units = "Float",
            Description = "RMP1 VHF1 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// VHF2 is at RMP1Lights_Raw index 2.
        /// </summary>
        public static DataRefElement TolisA320_RMP_VHF2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[2]",
            Units = "Float",
            Description = "RMP1 VHF2 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// VHF3 is at index 3.
        /// </summary>
        public static DataRefElement TolisA320_RMP_VHF3 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[3]",
            Units = "Float",
            Description = "RMP1 VHF3 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// HF1 is at index 4.
        /// </summary>
        public static DataRefElement TolisA320_RMP_HF1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[4]",
            Units = "Float",
            Description = "RMP1 HF1 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// HF2 is at index 5.
        /// </summary>
        public static DataRefElement TolisA320_RMP_HF2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[5]",
            Units = "Float",
            Description = "RMP1 HF2 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// AM is at index 6.
        /// </summary>
        public static DataRefElement TolisA320_RMP_AM => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[6]",
            Units = "Float",
            Description = "RMP1 AM lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// VOR is at index 7.
        /// </summary>
        public static DataRefElement TolisA320_RMP_VOR => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[7]",
            Units = "Float",
            Description = "RMP1 VOR lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// ILS is at index 8, the end of the first contiguous run.
        /// </summary>
        public static DataRefElement TolisA320_RMP_ILS => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[8]",
            Units = "Float",
            Description = "RMP1 ILS lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// ADF is at index 10. No property reads index 9 in either RMP lamp array.
        /// </summary>
        public static DataRefElement TolisA320_RMP_ADF => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[10]",
            Units = "Float",
            Description = "RMP1 ADF lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// BFO is at index 11.
        /// </summary>
        public static DataRefElement TolisA320_RMP_BFO => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[11]",
            Units = "Float",
            Description = "RMP1 BFO lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// SEL is at index 12.
        /// </summary>
        public static DataRefElement TolisA320_RMP_SEL => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[12]",
            Units = "Float",
            Description = "RMP1 SEL lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// NAV is at index 13, the highest RMP1 lamp index used.
        /// </summary>
        public static DataRefElement TolisA320_RMP_NAV => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Lights_Raw[13]",
            Units = "Float",
            Description = "RMP1 NAV lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP1Available is read as a Boolean. The power1 suffix here matches panel 1.
        /// </summary>
        public static DataRefElement TolisA320_RMP_power1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Available",
            Units = "Boolean",
            Description = "RMP1 powered",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP1StbyFreq is read as a Float, so the standby frequency arrives as a floating value,
        /// not an integer.
        /// </summary>
        public static DataRefElement TolisA320_RMP_STANDBY => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1StbyFreq",
            Units = "Float",
            Description = "RMP1 standby frequency",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP1Freq is read as a Float, paired with the standby value above.
        /// </summary>
        public static DataRefElement TolisA320_RMP_ACTIVE => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP1Freq",
            Units = "Float",
            Description = "RMP1 active frequency",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Mirrors the RMP1 set with identical indices in RMP2Lights_Raw, so a given index names
        /// the same lamp on both panels.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_VHF1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[1]",
            Units = "Float",
            Description = "RMP2 VHF1 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 VHF2 is at index 2, as on RMP1.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_VHF2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[2]",
            Units = "Float",
            Description = "RMP2 VHF2 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 VHF3 is at index 3.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_VHF3 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[3]",
            Units = "Float",
            Description = "RMP2 VHF3 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 HF1 is at index 4.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_HF1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[4]",
            Units = "Float",
            Description = "RMP2 HF1 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 HF2 is at index 5.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_HF2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[5]",
            Units = "Float",
            Description = "RMP2 HF2 lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 AM is at index 6.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_AM => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[6]",
            Units = "Float",
            Description = "RMP2 AM lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 VOR is at index 7.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_VOR => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[7]",
            Units = "Float",
            Description = "RMP2 VOR lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 ILS is at index 8.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_ILS => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[8]",
            Units = "Float",
            Description = "RMP2 ILS lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 ADF is at index 10, skipping 9 like RMP1.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_ADF => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[10]",
            Units = "Float",
            Description = "RMP2 ADF lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 BFO is at index 11.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_BFO => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[11]",
            Units = "Float",
            Description = "RMP2 BFO lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 SEL is at index 12.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_SEL => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[12]",
            Units = "Float",
            Description = "RMP2 SEL lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2 NAV is at index 13.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_NAV => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Lights_Raw[13]",
            Units = "Float",
            Description = "RMP2 NAV lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Despite the power1 suffix, this reads RMP2Available, not RMP1Available.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_power1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Available",
            Units = "Boolean",
            Description = "RMP2 powered",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2StbyFreq is read as a Float.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_STANDBY => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2StbyFreq",
            Units = "Float",
            Description = "RMP2 standby frequency",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// RMP2Freq is read as a Float.
        /// </summary>
        public static DataRefElement TolisA320_RMP2_ACTIVE => new DataRefElement()
        {
            DataRef = "AirbusFBW/RMP2Freq",
            Units = "Float",
            Description = "RMP2 active frequency",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Uses a generic sim/cockpit path rather than an AirbusFBW one, so the code comes from the
        /// simulator's own radio dataref, read as an Integer.
        /// </summary>
        public static DataRefElement TolisA320_TCAS_XPDR => new DataRefElement()
        {
            DataRef = "sim/cockpit/radios/transponder_code",
            Units = "Integer",
            Description = "Transponder code",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Reads AirbusFBW/XPDRString, with units declared Integer.
        /// </summary>
        public static DataRefElement TolisA320_TCAS_XPDR_digits => new DataRefElement()
        {
            DataRef = "AirbusFBW/XPDRString",
            Units = "Integer",
            Description = "Transponder digits entered",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// PanelBrightnessLevel is read as a Ratio. The overhead counterpart, OHPBrightnessLevel,
        /// is declared Float.
        /// </summary>
        public static DataRefElement TolisA320_RMP_INTEG => new DataRefElement()
        {
            DataRef = "AirbusFBW/PanelBrightnessLevel",
            Units = "Ratio",
            Description = "Pedestal integral lighting",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Element 0 of SupplLightLevelRehostats. The path spelling must stay exactly as written
        /// for the dataref to match.
        /// </summary>
        public static DataRefElement TolisA320_GW_bl => new DataRefElement()
        {
            DataRef = "AirbusFBW/SupplLightLevelRehostats[0]",
            Units = "Ratio",
            Description = "Glareshield integral lighting",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// The ECAM keys occupy OHPLightsATA31_Raw 30 to 43, one index per key, in declaration
        /// order.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_engine => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[30]",
            Units = "Float",
            Description = "ECAM ENG lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// BLEED is at index 31.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_bleed => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[31]",
            Units = "Float",
            Description = "ECAM BLEED lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// PRESS is at index 32.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_press => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[32]",
            Units = "Float",
            Description = "ECAM PRESS lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// ELEC is at index 33.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_elec => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[33]",
            Units = "Float",
            Description = "ECAM ELEC lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// HYD is at index 34.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_hyd => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[34]",
            Units = "Float",
            Description = "ECAM HYD lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// FUEL is at index 35.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_fuel => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[35]",
            Units = "Float",
            Description = "ECAM FUEL lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// APU is at index 36.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_apu => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[36]",
            Units = "Float",
            Description = "ECAM APU lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// COND is at index 37.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_cond => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[37]",
            Units = "Float",
            Description = "ECAM COND lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// DOOR is at index 38.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_door => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[38]",
            Units = "Float",
            Description = "ECAM DOOR lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// WHEEL is at index 39.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_wheel => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[39]",
            Units = "Float",
            Description = "ECAM WHEEL lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// F/CTL is at index 40.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_fctl => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[40]",
            Units = "Float",
            Description = "ECAM F/CTL lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// STS is at index 41.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_sts => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[41]",
            Units = "Float",
            Description = "ECAM STS lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// The captain CLR lamp is at index 42.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_clrl => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[42]",
            Units = "Float",
            Description = "ECAM captain CLR lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// The first officer CLR lamp is at index 43, the last of the contiguous ECAM run.
        /// </summary>
        public static DataRefElement TolisA320_ECAM_clrr => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA31_Raw[43]",
            Units = "Float",
            Description = "ECAM first officer CLR lamp",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Side-stick priority lamps. Their indices in OHPLightsATA27_Raw are unchecked: each lamp is given its own.
        /// </summary>
        public static DataRefElement TolisA320_GW_SS1 => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA27_Raw[0]",
            Units = "Float",
            Description = "Captain side-stick priority lamp 1",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// Captain lamp 2 is at OHPLightsATA27_Raw index 1.
        /// </summary>
        public static DataRefElement TolisA320_GW_SS2 => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA27_Raw[1]",
            Units = "Float",
            Description = "Captain side-stick priority lamp 2",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// First officer lamp 1 is at index 2.
        /// </summary>
        public static DataRefElement TolisA320_GW_SS1_right => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA27_Raw[2]",
            Units = "Float",
            Description = "First officer side-stick priority lamp 1",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// First officer lamp 2 is at index 3.
        /// </summary>
        public static DataRefElement TolisA320_GW_SS2_right => new DataRefElement()
        {
            DataRef = "AirbusFBW/OHPLightsATA27_Raw[3]",
            Units = "Float",
            Description = "First officer side-stick priority lamp 2",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// DUBrightness element 4, read as a Ratio. The lower ECAM follows at element 5.
        /// </summary>
        public static DataRefElement TolisA320_ecam_upper => new DataRefElement()
        {
            DataRef = "AirbusFBW/DUBrightness[4]",
            Units = "Ratio",
            Description = "Upper ECAM brightness",
            Frequency = DefaultFrequency
        };

        /// <summary>
        /// DUBrightness element 5, one above the upper ECAM entry.
        /// </summary>
        public static DataRefElement TolisA320_ecam_lower => new DataRefElement()
        {
            DataRef = "AirbusFBW/DUBrightness[5]",
            Units = "Ratio",
            Description = "Lower ECAM brightness",
            Frequency = DefaultFrequency
        };
    }
}
