/*
 * Shows a machine's production, OEE and alarm records from a SQLite file in one DataGrid, or a
 * line chart in place of the grid. A radio button sets Table_code, and Switch uses it to pick the
 * column headers before calling read_data. For codes 0 to 2, read_data builds a SELECT on the
 * matching table, adds a date-range, model or single-day filter from the pickers and text box, and
 * turns each row into a Data item of formatted strings. Code 5 goes instead to
 * W2_switch_button_Checked, which sums alarm minutes and counts per alarm code into Data2 rows.
 * Alarm codes are turned into text through Errors_info, which is loaded from a JSON file chosen by
 * the current language. The same dictionary is reloaded, and the labels redone, whenever
 * MainWindow raises its language event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace sollaria
{
    /// <summary>
    /// UserControl4.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl4 : UserControl
    {
        /// <summary>
        /// One static connection is shared by every instance of this control, and the database file
        /// is looked for next to the executable. Both query methods open it at the start and close
        /// it in a finally block, so it is closed between reads; opening it while it is already
        /// open would throw.
        /// </summary>
        static System.Data.SQLite.SQLiteConnection sqlite = new System.Data.SQLite.SQLiteConnection($"DataSource = {AppDomain.CurrentDomain.BaseDirectory}" + "db.db");

        /// <summary>
        /// Set from the Uid of the selected radio button. It indexes the header arrays in Switch (0
        /// production, 1 OEE, 2 alarms, 3 and 4 blank, 5 alarm statistics). In read_data it also
        /// indexes the table names in titles, and it picks the chart (4) or the statistics path
        /// (5).
        /// </summary>
        int Table_code = 0;
        /// <summary>
        /// Each array gives one header per grid column, matched by position. Switch walks the
        /// grid's columns and takes one entry for each, so an array needs at least as many entries
        /// as Data_Grid has columns.
        /// </summary>
        string[] P_titles = { "日期(点击以倒叙)", "生产", "运行时间(分钟)", "报警时间(分钟)", "型号", "" };
        string[] R_titles = { "起始时间", "时间稼动率", "效率", "合格率", "整体OEE", "" };
        string[] W_titles = { "起始时间", "结束时间", "报警代码", "详细信息", "报警时间", "" };
        /// <summary>
        /// The order matches the Data2 constructor: the code goes in date, the text in product, an
        /// empty string in other1, the minutes in other2 and the count in other3.
        /// </summary>
        string[] W2_titles = { "报警代码", "详细信息", "", "报警时间(分钟)", "报警次数", "" };
        /// <summary>
        /// Used for codes 3 and 4, which show no table headers.
        /// </summary>
        string[] N_titles = { "", "", "", "", "", "" };

        /// <summary>
        /// Table names used in the FROM clause of read_data, indexed by Table_code, so codes 0, 1
        /// and 2 query Product, OEE and Warnning. Switch declares a local array of the same name
        /// that hides this field inside that method.
        /// </summary>
        string[] titles = { "Product", "OEE", "Warnning", "", "" };
        /// <summary>
        /// Each filter flag is set by a user action (picking a date, pressing Check) and is cleared
        /// again by read_data when its conditions are not met. A flag therefore carries over to
        /// later refreshes only while it stays valid.
        /// </summary>
        bool Is_time_interval = false;
        bool Is_check_model = false;

        /// <summary>
        /// Built-in table from alarm code key (CB_n or FM_n) to its text. The constructor may write
        /// it out as Errors_EN.json, and then always replaces it with the contents of the
        /// language's JSON file. Lookups use the code string stored in column 2 of the Warnning
        /// table.
        /// </summary>
        public Dictionary<string, string> Errors_info = new Dictionary<string, string> {
            { "CB_1","CBAlar m1.Corebuildercontrolvoltagesupplyfailed"},
            { "CB_2","CBAlar m2.Emergencystophasbeenpressed"},
            { "CB_3","CBAlar m3.Corebuilderguardsopen"},
            { "CB_4","Spare "},
            { "CB_5","CBAlar m5.Panelcoolingunit1failed"},
            { "CB_6","CBAlar m6.Panelcoolingunit2failed"},
            { "CB_7","CBAlar m7.Paneltemperaturehigh"},
            { "CB_8","CBAlar m8.Paneldoorsopen(Coolerswillnotrun)"},
            { "CB_9","Spare "},
            { "CB_10","CBAlar m10.stackchangedasknoremove"},
            { "CB_11","THAlar m11.tubetraymovestoptohavecar"},
            { "CB_12","CBAlar m12.CorebuildersafetyoutputsMCBfailed"},
            { "CB_13","THAlar m13.Trayhandlerguardopen"},
            { "CB_14","THAlar m14.TubeloadtrayliftmotorLHSfail"},
            { "CB_15","THAlar m15.Trayhandlertrayliftupovertravel"},
            { "CB_16","THAlar m16.Trayhandlertraylifttrayupovertravel"},
            { "CB_17","CBAlar m17.TubeloadtrayliftmotorRHSfail"},
            { "CB_18","CBAlar m18.Corebuildertofinmillcommunicationsfailed"},
            { "CB_19","CBAlar m19.PLCbatteryislowandneedschanging"},
            { "CB_20","CBAlar m20.Corebuildertubescrolldrivefailed"},
            { "CB_21","CBAlar m21.Corebuilderrearpaddlewheeldrivefailed"},
            { "CB_22","CBAlar m22.Corebuilderpaddlewheeldrivefailed"},
            { "CB_23","CBAlar m23.Corebuildertransportdrivefailed"},
            { "CB_24","CBAlar m24.Corebuilderfrontbladedrivefailed"},
            { "CB_25","CBAlar m25.Corebuildertransportframedrivefailed"},
            { "CB_26","CBAlar m26.Corebuildercorecompressdrivefailed"},
            { "CB_27","CBAlar m27.CorebuilderLHSheadertoolingdrivefailed"},
            { "CB_28","CBAlar m28.CorebuilderRHSheadertoolingdrivefailed"},
            { "CB_29","CBAlar m29.CorebuilderLHStamperdrivefailed"},
            { "CB_30","CBAlar m30.CorebuilderRHStamperdrivefailed"},
            { "CB_31","CBAlar m31.Corebuilderrearbladedrivefailed"},
            { "CB_32","CBAlar m32.Spare"},
            { "CB_33","CBAlar m33.CorebuilderLHStubefeeddrivefailed"},
            { "CB_34","CBAlar m34.CorebuilderRHStubefeeddrivefailed"},
            { "CB_35","FMAlar m35.Finmillconveyordrivefailed"},
            { "CB_36","CBAlar m36.tubeloadtraydrivefailed"},
            { "CB_37","CBAlar m37.Corebuilderstackechangedrivefailed"},
            { "CB_38","CBAlar m38.Emptytrayboxfull"},
            { "CB_39","CBAlar m39.Emptytraycaughtinchute"},
            { "CB_40","CBAlar m40.Corebuildercorecompressbrakefailed"},
            { "CB_41","CBAlar m41.CorebuilderLHSheadertoolingbrakefailed"},
            { "CB_42","CBAlar m42.CorebuilderRHSheadertoolingbrakefailed"},
            { "CB_43","CBAlar m43.CorebuilderTamperliftmotorbrakefailed"},
            { "CB_44","CBAlar m44.Corebuilderfrontblademotorbrakefailed"},
            { "CB_45","CBAlar m45.CorebuilderCOMLIFTmotorbrakefailed"},
            { "CB_46","CBAlar m46.STACKEchengebrakefail"},
            { "CB_47","CBAlar m47.Tubetraymovebrakefail"},
            { "CB_48","CBAlar m48.trayliftdrive1brakefail"},
            { "CB_49","CBAlar m48.trayliftdrive2brakefail"},
            { "CB_50","CBAlar m50.Corebuildertubescrollmotorscontactorfailed"},
            { "CB_51","CBAlar m51.Corebuilderrearpaddlewheelmotorcontactorfailed"},
            { "CB_52","CBAlar m52.Corebuilderfrontpaddlewheelmotorcontactorfailed"},
            { "CB_53","CBAlar m53.Corebuildertransportmotorcontactorfailed"},
            { "CB_54","CBAlar m54.Corebuilderfrontblademotorcontactorfailed"},
            { "CB_55","CBAlar m55.Corebuildertransportframemotorcontactorfailed"},
            { "CB_56","CBAlar m56.Corebuildercorecompressmotorcontactorfailed"},
            { "CB_57","CBAlar m57.CorebuilderLHSheadertoolingmotorcontactorfailed"},
            { "CB_58","CBAlar m58.CorebuilderRHSheadertoolingmotorcontactorfailed"},
            { "CB_59","CBAlar m59.CorebuilderLHStampermotorcontactorfailed"},
            { "CB_60","CBAlar m60.CorebuilderRHStampermotorcontactorfailed"},
            { "CB_61","CBAlar m61.Backblademotorcontactorfail"},
            { "CB_62","CBAlar m62.Corebuilderfrontblademotorcontactorfailed"},
            { "CB_63","CBAlar m63.CorebuilderLHStubefeedmotorcontactorfailed"},
            { "CB_64","CBAlar m64.CorebuilderRHStubefeedmotorcontactorfailed"},
            { "CB_65","CBAlar m66.Corebuilderstampingnotposition"},
            { "CB_66","CBAlar m66.CorebuilderBearinglubeoilleveltoolow"},
            { "CB_67","CBAlar m67.CorebuilderBearinglubeoilpersuretoolow"},
            { "CB_68","CBAlar m68.Corebuilderscrollplatenotinposition"},
            { "CB_69","CBAlar m69.Tubeisnotinpositionforpaddlewheelrunning"},
            { "CB_70","CBAlar m70.CorebuilderfinchuteLHSblocked"},
            { "CB_71","CBAlar m71.CorebuilderfinchuteRHSblocked"},
            { "CB_72","CBAlar m72.Corebuilderreartubestacklowlevel"},
            { "CB_73","CBAlar m73.Corebuilderreartubestackextremelylowlevel"},
            { "CB_74","CBAlar m74.Corebuilderfronttubestacklowlevel"},
            { "CB_75","CBAlar m75.Corebuilderfronttubestackextremelylowlevel"},
            { "CB_76","CBAlar m76.Finmillfinstuckindiverter(LHSlane)"},
            { "CB_77","CBAlar m77.Finmillfinstuckindiverter(RHSlane)"},
            { "CB_78","CBAlar m78.Finmachinefaulted"},
            { "CB_79","CBAlar m79.Finmachinelowstocklevel"},
            { "CB_80","CBAlar m80.Corebuilderairpressurelow"},
            { "CB_81","CBAlar m81.Transportsequencestartedwithnohomepositionfortransports"},
            { "CB_82","CBAlar m82.Transportframesafetyswitchnotenergised"},
            { "CB_83","CBAlar m83.compressliftlimitswitchnotenergised"},
            { "CB_84","CBAlar m84.Transporthasstoppedthetamperfrommoving"},
            { "CB_85","CBAlar m85.TUBEloadstackhightsensingfailure"},
            { "CB_86","CBAlar m67.Tamperbothsidenotsynchronous"},
            { "CB_87","CBAlar m37.Corebuildertampermotorpositionerror"},
            { "CB_88","CBAlar m88.Corebuildercorecompressbelowextrememinimumcompression"},
            { "CB_89","CBAlar m89.Corebuildercorecompressaboveextrememaximumcompression"},
            { "CB_90","CBAlar m90.Corebuildercorecompressbelowminimumcompression"},
            { "CB_91","CBAlar m91.Corebuildercorecompressabovemaximumcompression"},
            { "CB_92","CBAlar m92.Corebuildercorecompressionovercompressed"},
            { "CB_93","CBAlar m93.Corebuildercorecompressmotorcorrectdirectionnotdetected"},
            { "CB_94","CBAlar m94.Corebuildercorecompressdirectiondetectionencoderunplugged"},
            { "CB_95","CBAlar m95.Corebuilderassemblytableclear(possiblesensorfailure)"},
            { "CB_96","CBAlar m96.Spare"},
            { "CB_97","CBAlar m97.Spare"},
            { "CB_98","CBAlar m98.Leftmanifoldplacedwrong"},
            { "CB_99","CBAlar m99.rightmanifoldplacedwrong"},
            { "CB_100","CBAlar m100.Spare"},
            { "CB_101","CBAlar m101.ConsoleE-stoppressed"},
            { "CB_102","CBAlar m102.TubeloadE-stoppressed"},
            { "CB_103","CBAlar m103.Transporte-stoppressed"},
            { "CB_104","CBAlar m104.FMEstoppressed"},
            { "CB_105","CBAlar m105.Spare"},
            { "CB_106","CBAlar m106.Spare"},
            { "CB_107","CBAlar m107.Spare"},
            { "CB_108","CBAlar m108.Corebuildercompressliftdrivefail"},
            { "CB_109","CBAlar m109.Spare"},
            { "CB_110","CBAlar m110.CBtubeloadepartlightguardshade"},
            { "CB_111","CBAlar m111.pickemotytray"},
            { "CB_112","CBAlar m112.Corebuilderbackbladetravelfault"},
            { "CB_113","CBAlar m113.Corebuildermidbladetravelfault"},
            { "CB_114","CBAlar m114.Corebuilderfrontbladetravelfault"},
            { "CB_115","CBAlar m115.Corebuildercorehold1travelfault"},
            { "CB_116","CBAlar m116.CorebuilderretardrotateLHStravelfault"},
            { "CB_117","CBAlar m117.CorebuilderretardrotateRHStravelfault"},
            { "CB_118","CBAlar m118.CorebuilderretardresetLHStravelfault"},
            { "CB_119","CBAlar m119.CorebuilderretardresetRHStravelfault"},
            { "CB_120","CBAlar m120.Corebuilderlowerbackbladetravelfault"},
            { "CB_121","CBAlar m121.Corebuildercorehold2travelfault"},
            { "CB_122","CBAlar m122.Sparetransport"},
            { "CB_123","CBAlar m123.Sparetransport"},
            { "CB_124","CBAlar m124.Sparetransport"},
            { "CB_125","CBAlar m125.Sparetransport"},
            { "CB_126","CBAlar m126.Sparetransport"},
            { "CB_127","CBAlar m127.Sparetransport"},
            { "CB_128","CBAlar m128.CorebuildercompresscoverLHStravelfault"},
            { "CB_129","CBAlar m129.CorebuildercompresscoverRHStravelfault"},
            { "CB_130","CBAlar m130.Corebuildercompresscoverextensiontravelfault"},
            { "CB_131","CBAlar m131.Corebuildercompressassemblytravelfault"},
            { "CB_132","CBAlar m132.CorebuilderlocatorelevatorLHStravelfault"},
            { "CB_133","CBAlar m133.CorebuilderlocatorelevatorRHStravelfault"},
            { "CB_134","CBAlar m134.CorebuilderlocatorLHStravelfault"},
            { "CB_135","CBAlar m135.CorebuilderlocatorRHStravelfault"},
            { "CB_136","CBAlar m136.Corebuildertamperlifttravelfault"},
            { "CB_137","CBAlar m137.Corebuildertamperplatetravelfault"},
            { "CB_138","CBAlar m138.Corebuildertamperliftsafetylockcylinderfault"},
            { "CB_139","CBAlar m139.Corebuilderassemblyfinsupporttravelfault"},
            { "CB_140","CBAlar m140.Corebuildermanifoldcylinder#1LHStravelfault"},
            { "CB_141","CBAlar m141.Corebuildermanifoldcylinder#1RHStravelfault"},
            { "CB_142","CBAlar m142.Corebuildermanifoldcylinder#2LHStravelfault"},
            { "CB_143","CBAlar m143.Corebuildermanifoldcylinder#2RHStravelfault"},
            { "CB_144","CBAlar m144.Corebuildermanifoldcylinder#3LHStravelfault"},
            { "CB_145","CBAlar m145.Corebuildermanifoldcylinder#3RHStravelfault"},
            { "CB_146","CBAlar m146.Corebuildermanifoldcylinder#4LHStravelfault"},
            { "CB_147","CBAlar m147.Corebuildermanifoldcylinder#4RHStravelfault"},
            { "CB_148","CBAlar m148.CorebuilderHEADrotatecylinderLHSfault"},
            { "CB_149","CBAlar m149.CorebuilderHEADrotatecylinderRHSfault"},
            { "CB_150","CBAlar m150.TUBELOADSTACKOPENcylinderfault"},
            { "CB_151","CBAlar m151.TUBELOADsupportelevatorbladecylinderfault"},
            { "CB_152","CBAlar m152.TUBELOADsupportbladecylinderfault"},
            { "CB_153","CBAlar m153.TUBELOADrotatecylinderfault"},
            { "CB_154","CBAlar m154.TUBELOADtraysupportcylinderfault"},
            { "CB_155","CBAlar m155.TUBELOADtrayclampcylinderfault"},
            { "CB_156","CBAlar m156.TUBELOADRHStubetidycylinderfault"},
            { "CB_157","CBAlar m157.TUBELOADtraymovecylinderfault"},
            { "CB_158","CBAlar m158.TUBELOADemptytrayliftcylinderfault"},
            { "CB_159","CBAlar m159.TUBELOADemptytraypushcylinderfault"},
            { "CB_160","CBAlar m159.TUBELOADLHStubetidycylinderfault"},
            { "CB_161","}"},
            { "CB_162","}"},
            { "CB_163","}"},
            { "CB_164","}"},
            { "CB_165","}"},
            { "CB_166","}"},
            { "CB_167","}"},
            { "CB_168","}"},
            { "CB_169","}"},
            { "CB_170","}"},
            { "CB_171","}"},
            { "CB_172","}"},
            { "CB_173","}"},
            { "CB_174","}"},
            { "CB_175","}"},
            { "CB_176","THAlar m176.TrayhandlertubeendtamperLHStravelfault"},
            { "CB_177","THAlar m177.TrayhandlertubeendtamperRHStravelfault"},
            { "CB_178","THAlar m178.Trayhandlertubepushofftravelfault"},
            { "CB_179","THAlar m179.Trayhandlertubepushoffpawltravelfault"},
            { "CB_180","THAlar m180.TrayhandlerrearstopsLHStravelfault"},
            { "CB_181","THAlar m181.TrayhandlerrearstopsRHStravelfault"},
            { "CB_182","THAlar m182.Trayhandlertrayrotatetravelfault"},
            { "CB_183","THAlar m183.TrayhandlerfrontstopsLHStravelfault"},
            { "CB_184","THAlar m184.TrayhandlerfrontstopsRHStravelfault"},
            { "CB_185","THAlar m185.Trayhandlertubeelevatortravelfault"},
            { "CB_186","THAlar m186.Trayhandlertubesupportbladetravelfault"},
            { "CB_187","CBAlar m187.SpareTH"},
            { "CB_188","CBAlar m188.SpareTH"},
            { "CB_189","CBAlar m189.SpareTH"},
            { "CB_190","CBAlar m190.SpareTH"},
            { "CB_191","CBAlar m191.SpareTH"},
            { "CB_192","CBAlar m192.Tubestackerslotboltcylinder1travelfault"},
            { "CB_193","CBAlar m193.Tubestackerslotboltcylinder2travelfault"},
            { "CB_194","}"},
            { "CB_195","}"},
            { "CB_196","}"},
            { "CB_197","}"},
            { "CB_198","}"},
            { "CB_199","}"},
            { "CB_200","}"},
            { "CB_201","}"},
            { "CB_202","}"},
            { "CB_203","}"},
            { "CB_204","}"},
            { "CB_205","}"},
            { "CB_206","}"},
            { "CB_207","CBAlar m207.RearLHStrayhandlerguardopen"},
            { "CB_208","CBAlar m208.RearRHStrayhandlerguardopen"},
            { "CB_209","CBAlar m209.SideLHStrayhandlerguardopen"},
            { "CB_210","CBAlar m210.RearLHStransportguardopen"},
            { "CB_211","CBAlar m211.FrontLHStransportguardopen"},
            { "CB_212","CBAlar m212.RearRHStransportguardopen"},
            { "CB_213","CBAlar m213.FrontRHStransportguardopen"},
            { "CB_214","}"},
            { "CB_215","CBAlar m215.SideLHStrayhandlerrearguardopen"},
            { "CB_216","Pron_C B_load_cell_sample_cores"},
            { "CB_217","Pron_C B_back_tension_adjust"},
            { "CB_218","}"},
            { "CB_219","}"},
            { "CB_220","}"},
            { "FM_1","FMAlar m1.FinMillControlVoltageSupplyFailed"},
            { "FM_2","FMAlar m2.EmergencyStopHasBeenPressed"},
            { "FM_3","FMAlar m3.FinMillGuardsOpen"},
            { "FM_4","FMAlar m4.Spare"},
            { "FM_5","FMAlar m5.PanelCoolingUnit1Failed"},
            { "FM_6","FMAlar m6.PanelCoolingUnit2Failed"},
            { "FM_7","FMAlar m7.PanelTemperatureHigh"},
            { "FM_8","FMAlar m8.PanelDoorsOpen(CoolersWillNotRun)"},
            { "FM_9","FMAlar m9.FinMillMistExtractionMotorMCBFailed"},
            { "FM_10","FMAlar m10.Spare"},
            { "FM_11","FMAlar m11.FinMillACMotorCoolingFansMCBFailed"},
            { "FM_12","FMAlar m12.Spare"},
            { "FM_13","FMAlar m13.FinMillGuardingSolenoidReleaseMCBFailed"},
            { "FM_14","FMAlar m14.FinMillPackupBrakeMCBFailed"},
            { "FM_15","FMAlar m15.FinMillConveyorMCBFailed"},
            { "FM_16","FMAlar m16.Finmillhydraulicoillowlevel"},
            { "FM_17","FMAlar m17.FormRollsmodelchangeerror"},
            { "FM_18","FMAlar m18.FinMillToCorebuilderCommunicationsFailed"},
            { "FM_19","FMAlar m19.PLCBatteryIsLowAndNeedsChanging"},
            { "FM_20","FMAlar m20.FinMillDecoilerDriveFailed"},
            { "FM_21","FMAlar m21.Spare"},
            { "FM_22","FMAlar m22.FinMillMainDriveFailed"},
            { "FM_23","FMAlar m23.FinMillBackTensionDriveFailed"},
            { "FM_24","FMAlar m24.FinMillFrontPackup1DriveFailed"},
            { "FM_25","FMAlar m25.FinMillRearPackup1DriveFailed"},
            { "FM_26","FMAlar m26.FinMillFrontPackup2DriveFailed"},
            { "FM_27","FMAlar m27.FinMillRearPackup2DriveFailed"},
            { "FM_28","FMAlar m28.FinMillFrontPullout3DriveFailed"},
            { "FM_29","FMAlar m29.FinMillRearPullout3DriveFailed"},
            { "FM_30","FMAlar m30.FinMillFrontScrollDriveFailed"},
            { "FM_31","FMAlar m31.FinMillRearScrollDriveFailed"},
            { "FM_32","FMAlar m32.FinMillFrontGuillotineDriveFailed"},
            { "FM_33","FMAlar m33.FinMillRearGuillotineDriveFailed"},
            { "FM_34","FMAlar m34.FinMillConveyorDriveFailed"},
            { "FM_35","FMAlar m35.MotionContRollerHasNotGoneInVirtualMode"},
            { "FM_36","FMAlar m36.FinMillLineSpeedEncoderFailed"},
            { "FM_37","FMAlar m37.FinMillTampingDriveFailed"},
            { "FM_38","FMAlar m38.lubecirculatorypowerfaild"},
            { "FM_39","FMAlar m39.Hydraulicvalvespowerfailed"},
            { "FM_40","FMAlar m40.FinMillDecoiler1BrakeFailed"},
            { "FM_41","FMAlar m41.FinMillDecoiler2BrakeFailed"},
            { "FM_42","FMAlar m42.FinMillDecoiler1MotorOverTemperature"},
            { "FM_43","FMAlar m43.FinMillDecoiler2MotorOverTemperature"},
            { "FM_44","FMAlar m44.Spare"},
            { "FM_45","FMAlar m45.FinMillMainMotorOverTemperature"},
            { "FM_46","FMAlar m46.FinMillBackTensionDriverResistorOverTemperature"},
            { "FM_47","FMAlar m47.FinMillFrontScrollDriverResistorOverTemperature"},
            { "FM_48","FMAlar m48.FinMillRearScrollDriverResistorOverTemperature"},
            { "FM_49","FMAlar m49.conveyordriverfail"},
            { "FM_50","FMAlar m50.FinMillDecoiler1MotorContactorFailed"},
            { "FM_51","FMAlar m51.FinMillDecoiler2MotorContactorFailed"},
            { "FM_52","FMAlar m52.FinMillNeitherDecoilerInPosition"},
            { "FM_53","FMAlar m53.conveyornotrun"},
            { "FM_54","FMAlar m54.FinMillMainMotorContactorFailed"},
            { "FM_55","FMAlar m55.FinMillmistoil_supply_MCBfail"},
            { "FM_56","FMAlar m56.mist_oilcircullatorfail"},
            { "FM_57","FMAlar m57.FinMillEFDUPOilFlowoutofrange"},
            { "FM_58","FMAlar m58.FinMillEFDDOWNOilFlowoutofrange"},
            { "FM_59","FMAlar m59.Spare"},
            { "FM_60","FMAlar m60.Spare"},
            { "FM_61","FMAlar m61.Spare"},
            { "FM_62","FMAlar m62.Spare"},
            { "FM_63","FMAlar m63.Spare"},
            { "FM_64","FMAlar m64.GuittioneMotorContactorFailed"},
            { "FM_65","FMAlar m65.FinMillConveyorMotorContactorFailed"},
            { "FM_66","FMAlar m66.FinMillServoMotorContactorsFailed"},
            { "FM_67","FMAlar m67.FinMillBackTensionLow"},
            { "FM_68","FMAlar m68.Formrollelrlifeoversetvalue"},
            { "FM_69","FMAlar m69.Spare"},
            { "FM_70","FMAlar m70.FinMillEFDStrip(Spray)LubricationOilLowLevel"},
            { "FM_71","FMAlar m71.FinMillEFDStrip(Spray)LubricationOilExtremelyLowLevel"},
            { "FM_72","FMAlar m72.FinMillFFD(Spray)pressurelow"},
            { "FM_73","FMAlar m73.FinMillEFDLubricationOilPressureFailed"},
            { "FM_74","FMAlar m74.FinMillEFDStrip(Spray)LubricationReclaimedOilHighLevel"},
            { "FM_75","FMAlar m75.Finmillmachine(central)lubricationoillowlevel"},
            { "FM_76","FMAlar m76.Spare"},
            { "FM_77","FMAlar m77.Finmillmachine(central)lubricationoilpressurefailed"},
            { "FM_78","FMAlar m78.Spare"},
            { "FM_79","FMAlar m79.Spare"},
            { "FM_80","FMAlar m80.FinMillMaterialWrap-upAtFormRolls"},
            { "FM_81","FMAlar m81.FinMillMaterialWrap-upAtGatheringRolls"},
            { "FM_82","FMAlar m82.FinMillMaterialWrap-upAtGuillotine"},
            { "FM_83","FMAlar m83.Finmillairpressurelow"},
            { "FM_84","FMAlar m84.FinMillEFDStrip(Spray)LubricationOilMIDLevel"},
            { "FM_85","FMAlar m85.FinMillblockatdivertfrontchanel"},
            { "FM_86","FMAlar m86.FinMillblockatdivertfrontchanel"},
            { "FM_87","FMAlar m87.FinMillrearaccumulatorblocked"},
            { "FM_88","FMAlar m88.Spare"},
            { "FM_89","FMAlar m89.FinMillMaterialStripOnDecoilerLowLevel"},
            { "FM_90","FMAlar m90.FinMillnoMaterialStripOnDecoiler"},
            { "FM_91","FMAlar m91.FinMillDancingArmRunningTooLow"},
            { "FM_92","FMAlar m92.FinMillDancingArmRunningTooHigh"},
            { "FM_93","FMAlar m93.FinMillBatchQuantityComplete"},
            { "FM_94","FMAlar m94.FinMillFrontScrollHomingSequenceFailed"},
            { "FM_95","FMAlar m95.FinMillRearScrollHomingSequenceFailed"},
            { "FM_96","FMAlar m96.FinMillFrontGuillotineHomingSequenceFailed"},
            { "FM_97","FMAlar m97.FinMillRearGuillotineHomingSequenceFailed"},
            { "FM_98","FMAlar m98.FinMillDecoilerLockCylinderFailed"},
            { "FM_99","FMAlar m99.Spare"},
            { "FM_100","FMAlar m100.Extremdecoilermateriallowlevelstopped"},
            { "FM_101","FMAlar m101.Frontpackup1BrakeFailed"},
            { "FM_102","FMAlar m102.Frontpackup2BrakeFailed"},
            { "FM_103","FMAlar m103.Rearpackup1BrakeFailed"},
            { "FM_104","FMAlar m104.Rearpackup2BrakeFailed"},
            { "FM_105","FMAlar m105.TampingBrakeFailed"},
            { "FM_106","FMAlar m106.Spare"},
            { "FM_107","FMAlar m107.Spare"},
            { "FM_108","FMAlar m108.Spare"},
            { "FM_109","FMAlar m109.Spare"},
            { "FM_110","FMAlar m110.Spare"},
            { "FM_111","FMAlar m111.FinMillRHSE-StopPressed"},
            { "FM_112","FMAlar m112.FMConsoleE-StopPressed"},
            { "FM_113","FMAlar m113.FinMillLHSE-StopPressed"},
            { "FM_114","FMAlar m114.CorebuilderE-StopPressed"},
            { "FM_115","FMAlar m115.Spare"},
            { "FM_116","FMAlar m116.Spare"},
            { "FM_117","FMAlar m117.Spare"},
            { "FM_118","FMAlar m118.FinMillDecoilerGuardLHSOpen"},
            { "FM_119","FMAlar m119.FinMillDecoilerGuardRHSOpen"},
            { "FM_120","FMAlar m120.FinMillRearGuard2#LHSOpen"},
            { "FM_121","FMAlar m121.FinMillRearGuard2#RHSOpen"},
            { "FM_122","FMAlar m122.FinMillRearGuard2#LHSOpen"},
            { "FM_123","FMAlar m123.FinMillRearGuard1#RHSOpen"},
            { "FM_124","FMAlar m124.FinMillFrontGuardLHSOpen"},
            { "FM_125","FMAlar m125.FinMillFrontGuardRHSOpen"},
            { "FM_126","FMAlar m126.RFIDconectionfail"},
            { "FM_127","FMAlar m127.Spare"},
            { "FM_128","FMAlar m128.Spare"},
            { "FM_129","FMAlar m129.Spare"},
            { "FM_130","FMAlar m130.Spare"},
            { "FM_131","FMAlar m131.Spare"},
            { "FM_132","FMAlar m132.Spare"},
            { "FM_133","FMAlar m133.Spare"},
            { "FM_134","FMAlar m134.FinMillRearGuard1#LHSOpen"},
            { "FM_135","FMAlar m135.FinMillRearGuard1#RHSOpen"},
            { "FM_136","FMAlar m136.Spare"},
            { "FM_137","FMAlar m137.Spare"},
            { "FM_138","FMAlar m138.Spare"},
            { "FM_139","FMAlar m139.Spare"},
            { "FM_140","FMAlar m140.Spare"},
            { "FM_141","FMAlar m141.Spare"},
            { "FM_142","FMAlar m142.Spare"},
            { "FM_143","FMAlar m143.Spare"},
            { "FM_144","FMAlar m144.Spare"},
            { "FM_145","FMAlar m145.Spare"},
            { "FM_146","FMAlar m146.Spare"},
            { "FM_147","FMAlar m147.Spare"},
            { "FM_148","FMAlar m148.Spare"},
            { "FM_149","FMAlar m149.Spare"},
            { "FM_150","FMAlar m150.Spare"},
            { "FM_151","FMAlar m151.Spare"},
            { "FM_152","FMAlar m152.Spare"},
            { "FM_153","FMAlar m153.Spare"},
            { "FM_154","FMAlar m154.Spare"},
            { "FM_155","FMAlar m155.Spare"},
            { "FM_156","FMAlar m156.Spare"},
            { "FM_157","FMAlar m157.Spare"},
            { "FM_158","FMAlar m158.Spare"},
            { "FM_159","FMAlar m159.Spare"},
            { "FM_160","FMAlar m160.Spare"}
        };

        public List<Data> P_List
        {
            get;
            set;
        }

        /// <summary>
        /// Hold the last start and end picked in the interval pickers. The queries take their
        /// bounds directly from sd and ed.
        /// </summary>
        DateTime s_date = DateTime.Now.AddDays(-7);
        DateTime e_date = DateTime.Now.AddDays(365);
        bool E_date_picked = false;

        /// <summary>
        /// 所谓地构造函数,初始化没有返回值
        /// </summary>
        public UserControl4()
        {
            
            // Must come first, since the next lines touch Date_picker, which only exists after the
            // XAML is loaded.
            InitializeComponent();
            // Starting on today's date makes the single-day filter in read_data cover today when
            // no other filter is on.
            Date_picker.SelectedDate = DateTime.Now;
            // Hooks read_data to MainWindow's static P4_CSV_Load_Event, so raising that event
            // reloads this control's grid. The static event keeps a reference to this control for
            // as long as the handler stays attached.
            MainWindow.P4_CSV_Load_Event += new MainWindow.P4_CSV_Load(read_data);
            {
                // When the setting is on, the built-in table is written as Errors_EN.json to a
                // path relative to the working directory. This happens before the read below, so
                // that read picks up the file just written when the language is not ZH.
                if (Properties.Settings.Default.Is_Init_Errors)
                {
                    File.WriteAllText("Errors_EN.json", JsonConvert.SerializeObject(Errors_info));
                }
            }

            // Replaces the built-in table with the file's contents: Errors.json for ZH,
            // Errors_EN.json for anything else. File.OpenText throws if the file is missing, which
            // makes the constructor fail.
            Errors_info = JsonConvert.DeserializeObject<Dictionary<string, string>>(Readjson(MainWindow.curr_language == MainWindow.App_Language.ZH ? "Errors.json" : "Errors_EN.json"));
            // The language subscription is made on Loaded rather than here, and removed on
            // Unloaded. Each Loaded adds one handler and each Unloaded removes one, so the two
            // stay balanced.
            this.Loaded += Language_wait;
            this.Unloaded += (sender, e) => MainWindow.Language_Change_Event -= Language_init;
        }
        /// <summary>
        /// Handler for MainWindow's language event, also called once from Language_wait. It first
        /// reloads the alarm text table, then relabels the controls. The switch-button labels live
        /// inside each button's template under the name switch_name, so they can only be found once
        /// the templates are applied, which is why this runs from Loaded.
        /// </summary>
        void Language_init(MainWindow.App_Language app_Language)
        {
            // The file is chosen from MainWindow.curr_language, not from the app_Language
            // argument; the switch below uses the argument.
            Errors_info = JsonConvert.DeserializeObject<Dictionary<string, string>>(Readjson(MainWindow.curr_language == MainWindow.App_Language.ZH ? "Errors.json" : "Errors_EN.json"));
            switch (app_Language)
            {
                // Each call passes the English and Chinese texts for a control. The EN branch
                // passes the same pairs in swapped order.
                case MainWindow.App_Language.ZH:
                    MainWindow.Change_info((Pg_switch_button.Template.FindName("switch_name", Pg_switch_button) as TextBlock), "Production legend", "生产图例", true, 30);
                    MainWindow.Change_info((P_switch_button.Template.FindName("switch_name", P_switch_button) as TextBlock), "Production records", "生产记录", true, 30);
                    MainWindow.Change_info((R_switch_button.Template.FindName("switch_name", R_switch_button) as TextBlock), "Running record", "运行记录", true, 30);
                    MainWindow.Change_info((W_switch_button.Template.FindName("switch_name", W_switch_button) as TextBlock), "Alarm record", "报警记录", true, 30);
                    MainWindow.Change_info((DatePickers_title), "Detailed range can be selected here", "可以在此选择详细区间");
                    MainWindow.Change_info((Model_title), "Please enter the type to check", "请输入想要查询的类型");
                    MainWindow.Change_info((Check_Button), "Check", "查询");
                    MainWindow.Change_info((title_s), "Please select a start time", "请选择开始时间");
                    MainWindow.Change_info((title_e), "Please select a end time", "请选择结束时间");
                    MainWindow.Change_info((Options_head), "Please select a end time", "请选择结束时间");
                    MainWindow.Change_info((time_interval), "A period of time", "选择一段时间");
                    MainWindow.Change_info((base_type), "Check by model", "按型号检查");
                    MainWindow.Change_info((Options_head), "More query options", "更多查询选项");
                    break;
                case MainWindow.App_Language.EN:
                    MainWindow.Change_info((Pg_switch_button.Template.FindName("switch_name", Pg_switch_button) as TextBlock), "生产图例", "Production legend", true, 30);
                    MainWindow.Change_info((P_switch_button.Template.FindName("switch_name", P_switch_button) as TextBlock), "生产记录", "Production records", true, 30);
                    MainWindow.Change_info((R_switch_button.Template.FindName("switch_name", R_switch_button) as TextBlock), "运行记录", "Running record", true, 30);
                    MainWindow.Change_info((W_switch_button.Template.FindName("switch_name", W_switch_button) as TextBlock), "报警记录", "Alarm record", true, 30);
                    MainWindow.Change_info((DatePickers_title), "可以在此选择详细区间", "Detailed range can be selected here");
                    MainWindow.Change_info((Model_title), "请输入想要查询的类型", "Please enter the type to check");
                    MainWindow.Change_info((Check_Button), "查询", "Check");
                    MainWindow.Change_info((title_s), "请选择开始时间", "Please select a start time");
                    MainWindow.Change_info((title_e), "请选择结束时间", "Please select a end time");
                    MainWindow.Change_info((Options_head), "请选择结束时间", "Please select a end time");
                    MainWindow.Change_info((time_interval), "选择一段时间", "A period of time");
                    MainWindow.Change_info((base_type), "按型号检查", "Check by model");
                    MainWindow.Change_info((Options_head), "更多查询选项", "More query options");
                    break;
            }
        }
        /// <summary>
        /// Runs on every Loaded. It subscribes to language changes and then applies the current
        /// language at once, so the labels are right even if no change event follows.
        /// </summary>
        async private void Language_wait(object sender, RoutedEventArgs e)
        {

            MainWindow.Language_Change_Event += new MainWindow.Language_Change(Language_init);
            Language_init(MainWindow.curr_language);

        }

        //切换类型
        private void Switch(object sender, RoutedEventArgs e)
        {
            // The Uid must hold an integer; a missing or non-numeric Uid makes int.Parse throw.
            Table_code = int.Parse((sender as RadioButton).Uid);
            int c = 0;
            // Indexed by Table_code: 0 P_titles, 1 R_titles, 2 W_titles, 3 and 4 N_titles, 5
            // W2_titles. A code outside 0 to 5 throws an IndexOutOfRangeException.
            string[][] titles = new string[][] { P_titles, R_titles, W_titles, N_titles, N_titles, W2_titles };
            // The cast in the foreach requires every grid column to be a DataGridTextColumn; any
            // other column type throws an InvalidCastException.
            foreach (DataGridTextColumn i in Data_Grid.Columns)
            {
                i.Header = titles[Table_code][c++];
            }
            // Reloads the grid for the new table using the current filter flags.
            read_data();
        }
        /// <summary>
        /// Parses the whole file as JSON with JToken.ReadFrom and returns it re-serialized as text,
        /// which callers then deserialize again. A file that is not valid JSON throws here.
        /// </summary>
        public string Readjson(string jsonfile)
        {
            using (StreamReader file = File.OpenText(jsonfile))
            using (JsonTextReader reader = new JsonTextReader(file))
            {
                return JToken.ReadFrom(reader).ToString();
            }
        }
        //加载数据
        private void read_data()
        {

            // Code 4 runs no query: it gives the chart a new Line_Chart as its data context and
            // swaps the grid for the chart.
            if (Table_code == 4)
            {
                Line_Chart lineChart = new Line_Chart();
                Chart.DataContext = lineChart;
                Data_Grid.Visibility = Visibility.Hidden;
                Chart.Visibility = Visibility.Visible;
            }
            else if (Table_code == 5)
            {
                // Code 5 keeps the grid visible and hands the work to the alarm-statistics method,
                // which sets ItemsSource itself.
                Data_Grid.Visibility = Visibility.Visible;
                Chart.Visibility = Visibility.Hidden;
                W2_switch_button_Checked();

            }
            else
            {
                Data_Grid.Visibility = Visibility.Visible;
                if (Chart != null)
                {
                    Chart.DataContext = null;
                    Chart.Visibility = Visibility.Hidden;
                }


                // The finally block closes the shared connection even when the query or a row
                // conversion throws, so the next call can open it again.
                try
                {
                    List<Data> list = new List<Data>();
                    sqlite.Open();
                    using (var transaction = sqlite.BeginTransaction())
                    {
                        using (var transactionCommand = sqlite.CreateCommand())
                        {
                            {
                                // The "where 1" clause lets each filter below be appended with "
                                // and ...", whichever of them apply.
                                transactionCommand.CommandText = $"SElECT * FROM {titles[Table_code]} where 1";

                                // Both bounds are written as yyyy-MM-dd day strings. The end is
                                // moved one day on, so a range from day S to day E becomes Between
                                // 'S' and 'E+1'. Because the bounds are plain day strings, this
                                // puts rows from the end day itself inside the range.
                                if (Is_time_interval && sd.SelectedDate != null && ed.SelectedDate != null)
                                {
                                    transactionCommand.CommandText += $" and Date Between '{sd.SelectedDate.Value:yyyy-MM-dd}' and  '{ed.SelectedDate.Value.AddDays(1):yyyy-MM-dd}'";
                                }
                                else
                                {
                                    // Clears the flag when either picker is empty, so the
                                    // single-day filter below takes over instead.
                                    Is_time_interval = false;
                                }

                                // The model filter applies only to the production table (code 0)
                                // and only for a non-empty text. The value is passed as a
                                // parameter, not spliced into the SQL.
                                if (Is_check_model && Model_input.Text.Length > 0 && Table_code == 0)
                                {
                                    transactionCommand.CommandText += " and model = @model";
                                    transactionCommand.Parameters.AddWithValue("@model", Model_input.Text);
                                }
                                else
                                {
                                    // Clearing the flag means the model filter lasts only for this
                                    // query; a later refresh needs another press of Check to apply
                                    // it again.
                                    Is_check_model = false;
                                }
                                // The single-day filter on Date_picker is the fallback, used only
                                // when neither the interval nor the model filter is active. A
                                // model query therefore spans all dates for that model.
                                if (!Is_check_model && !Is_time_interval && Date_picker.SelectedDate.HasValue)
                                {
                                    transactionCommand.CommandText += $" and Date Between '{Date_picker.SelectedDate.Value:yyyy-MM-dd}' and  '{Date_picker.SelectedDate.Value.AddDays(1):yyyy-MM-dd}'";
                                }

                                // Columns are read by position, so each table's column order must
                                // match the indexes used below. Column 0 is read as a DateTime in
                                // every table.
                                var reader = transactionCommand.ExecuteReader();
                                double all_product = 0;
                                double all_runingtime = 0;
                                double all_warningtime = 0;

                                while (reader.Read())
                                {
                                    var datetime = reader.GetDateTime(0);
                                    // Rows are added only while Date_picker has a date; with it
                                    // cleared, the grid gets an empty list, plus the totals row
                                    // for code 0.
                                    if (Date_picker.SelectedDate != null)
                                    {
                                        Data temp = null;
                                        if (Table_code == 0)
                                        {
                                            // Columns 1 to 3 are read as integers. Columns 2 and 3
                                            // are seconds, shown as minutes: 150 becomes 2.50. The
                                            // running sums feed the totals row added after the
                                            // loop.
                                            all_product += reader.GetInt32(1);
                                            all_runingtime += reader.GetInt32(2) / 60.0;
                                            all_warningtime += reader.GetInt32(3) / 60.0;
                                            temp = new Data()
                                            {
                                                date = datetime.ToString("yyyy/MM/dd HH:mm:ss"),
                                                product = $"{reader.GetInt32(1)}",
                                                other1 = (reader.GetInt32(2) / 60.0).ToString("0.00"),
                                                other2 = (reader.GetInt32(3) / 60.0).ToString("0.00"),
                                                other3 = reader.GetString(4) ?? ""
                                            };
                                        }
                                        else if (Table_code == 1)
                                        {
                                            // OEE columns hold fractions shown as percentages with
                                            // two decimals: 0.8532 becomes "85.32%".
                                            temp = new Data()
                                            {
                                                date = datetime.ToString("yyyy/MM/dd HH:mm:ss"),
                                                product = $"{reader.GetDouble(1) * 100.0:0.00}%",
                                                other1 = $"{reader.GetDouble(2) * 100.0:0.00}%",
                                                other2 = $"{reader.GetDouble(3) * 100.0:0.00}%",
                                                other3 = $"{reader.GetDouble(4) * 100.0:0.00}%"
                                            };
                                        }
                                        else if (Table_code == 2)
                                        {
                                            // For alarms, column 0 is the start, column 1 the end
                                            // and column 2 the alarm code.
                                            var date_time = "";
                                            var error_info = "";
                                            var total_time = "";
                                            // Column 1 may not convert to a DateTime. In that case
                                            // its raw string is shown instead.
                                            try
                                            {
                                                date_time = reader.GetDateTime(1).ToString("yyyy/MM/dd HH:mm:ss");

                                            }
                                            catch
                                            {
                                                date_time = reader.GetString(1);
                                            }
                                            // A code missing from Errors_info throws a
                                            // KeyNotFoundException, which is caught, leaving the
                                            // text empty.
                                            try
                                            {
                                                error_info = Errors_info[reader.GetString(2)];
                                            }
                                            catch
                                            { }

                                            // The duration is end minus start in minutes, with two
                                            // decimals: a start of 10:00:00 and an end of 10:03:30
                                            // gives "3.50". If column 1 is not a DateTime, "0" is
                                            // shown.
                                            try
                                            {
                                                total_time = (reader.GetDateTime(1) - datetime).TotalMinutes.ToString("0.00");
                                            }
                                            catch
                                            {
                                                total_time = "0";
                                            }
                                            // The fields map to the W_titles columns: start, end,
                                            // code, text, minutes.
                                            temp = new Data()
                                            {
                                                date = datetime.ToString("yyyy/MM/dd HH:mm:ss"),
                                                product = date_time,
                                                other1 = reader.GetString(2),
                                                other2 = error_info,
                                                other3 = total_time
                                            };
                                        }
                                        // temp stays null for codes outside 0 to 2, so such rows
                                        // are dropped.
                                        if (temp != null)
                                        {
                                            list.Add(temp);
                                        }
                                    }

                                }
                                // The transaction only wraps reads; committing ends it before the
                                // connection is closed.
                                transaction.Commit();
                                // The totals row goes at the end of the list. For example, two
                                // rows with runtimes of 120 and 90 seconds give 3.50 minutes. The
                                // date and model cells hold a fixed label instead of values.
                                if (Table_code == 0)
                                {
                                    list.Add(new Data()
                                    {
                                        date = "统计数据",
                                        product = $"{all_product}",
                                        other1 = all_runingtime.ToString("0.00"),
                                        other2 = all_warningtime.ToString("0.00"),
                                        other3 = "统计数据"
                                    });
                                }
                            }
                        }

                        // ItemsSource is replaced only after a successful read; on an exception
                        // the grid keeps its previous rows.
                        sqlite.Close();
                        Data_Grid.ItemsSource = list;
                    }
                }
                catch (Exception e)
                {

                    // Shows the full exception text in the message box.
                    MessageBox.Show("读取失败！" + e, "警告！");
                }
                finally
                {
                    sqlite.Close();
                }
            }

        }
        /// <summary>
        /// Date_picker's handler reloads the grid for the newly picked day. The new day is used
        /// only when no interval or model filter is active.
        /// </summary>
        private void date_change(object sender, SelectionChangedEventArgs e)
        {
            read_data();
        }
        /// <summary>
        /// Row type for codes 0 to 2: five string cells, already formatted, whose meaning depends
        /// on the table, as set by the header arrays.
        /// </summary>
        public class Data
        {
            public string date { get; set; }
            public string product { get; set; }
            public string other1 { get; set; }
            public string other2 { get; set; }
            public string other3 { get; set; }
            public Data()
            {

            }
        }
        /// <summary>
        /// Row type for the alarm statistics: code, text, an empty cell, total minutes and count.
        /// The last two are doubles so the grid can sort them as numbers.
        /// </summary>
        public class Data2
        {
            public string date { get; set; }
            public string product { get; set; }
            public string other1 { get; set; }
            public double other2 { get; set; }
            public double other3 { get; set; }
            public Data2(string date, string product, string other1, double other2, double other3)
            {
                this.date = date;
                this.product = product;
                this.other1 = other1;
                this.other2 = other2;
                this.other3 = other3;
            }
        }

        /// <summary>
        /// Any change of the grid selection hides both the date-range and the model panels.
        /// </summary>
        private void Data_Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePickers.Visibility = Visibility.Hidden;
            Model_select.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 当输入的日期改变时触发的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void S_DateTimePicker_SelectedDateTimeChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedDate.Value throws when the picker has been cleared. The catch then shows a
            // message instead of querying.
            try
            {
                s_date =
                sd.SelectedDate.Value;
                // The flag only takes effect once both sd and ed have dates; until then read_data
                // clears it and falls back to the single-day filter.
                Is_time_interval = true;
                read_data();
            }
            catch
            {
                MessageBox.Show("请点击右侧日历按钮选择有效日期", "消息");

            }

        }
        private void E_DateTimePicker_SelectedDateTimeChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Set before the Value access, so it is already true even when that access throws.
                E_date_picked = true;
                e_date =
                ed.SelectedDate.Value;
                Is_time_interval = true;
                read_data();
            }
            catch
            {
                MessageBox.Show("请点击右侧日历按钮选择有效日期", "消息");

            }

        }

        /// <summary>
        /// Opens the date-range panel and hides the model panel, so only one of the two panels is
        /// shown at a time.
        /// </summary>
        private void time_interval_Click(object sender, RoutedEventArgs e)
        {
            DatePickers.Visibility = Visibility.Visible;
            Model_select.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Opens the model panel and hides the date-range panel.
        /// </summary>
        private void base_type_Click(object sender, RoutedEventArgs e)
        {
            Model_select.Visibility = Visibility.Visible;
            DatePickers.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Turns the model filter on for a single query. read_data clears it again unless the
        /// production table is shown and the text box is non-empty.
        /// </summary>
        private void Check_Button_Click(object sender, RoutedEventArgs e)
        {
            Is_check_model = true;
            read_data();
        }

        /// <summary>
        /// Builds one row per alarm code, with the total duration in minutes and the number of
        /// occurrences, over the interval from sd to ed. Without a complete interval it shows a
        /// message, opens the pickers, unchecks the statistics button and runs no query. The grid
        /// then gets an empty list.
        /// </summary>
        private void W2_switch_button_Checked()
        {
            List<Data2> value = new List<Data2>();

            try
            {
                sqlite.Open();
                using (var transaction = sqlite.BeginTransaction())
                {
                    using (var transactionCommand = sqlite.CreateCommand())
                    {
                        {
                            // Always reads the Warnning table, whatever Table_code is.
                            transactionCommand.CommandText = $"SElECT * FROM Warnning where 1";
                            bool no_period = false;

                            if (Is_time_interval && sd.SelectedDate != null && ed.SelectedDate != null)
                            {
                                transactionCommand.CommandText += $" and Date Between '{sd.SelectedDate.Value:yyyy-MM-dd}' and  '{ed.SelectedDate.Value.AddDays(1):yyyy-MM-dd}'";

                            }
                            else
                            {
                                Is_time_interval = false;
                                MessageBox.Show(MainWindow.curr_language == MainWindow.App_Language.ZH ? "统计报警记录需要选定日期" : "Statistical alarm records must select a period of time");
                                DatePickers.Visibility = Visibility.Visible;
                                W2_switch_button.IsChecked = false;
                                no_period = true;
                            }

                            if (!no_period)
                            {
                                var reader = transactionCommand.ExecuteReader();
                                // Maps each alarm code to its running pair of total minutes and
                                // occurrence count.
                                Dictionary<string, (double, int)> dic_value = new Dictionary<string, (double, int)>();

                                while (reader.Read())
                                {
                                    var datetime = reader.GetDateTime(0);
                                    // As in read_data, rows are counted only while Date_picker has
                                    // a date.
                                    if (Date_picker.SelectedDate != null)
                                    {
                                        var date_time = "";
                                        string error_code = "";
                                        double total_time = 0;

                                        try
                                        {
                                            date_time = reader.GetDateTime(1).ToString("yyyy/MM/dd HH:mm:ss");
                                        }
                                        catch
                                        {
                                            date_time = reader.GetString(1);
                                        }
                                        try
                                        {
                                            // If column 2 cannot be read as a string, the code
                                            // stays empty and the row is grouped under the empty
                                            // key.
                                            error_code = reader.GetString(2);
                                        }
                                        catch
                                        { }

                                        try
                                        {
                                            // The duration in minutes is not rounded until output.
                                            // Rows whose end cannot be read as a DateTime add 0
                                            // minutes but still count once.
                                            total_time = (reader.GetDateTime(1) - datetime).TotalMinutes;
                                        }
                                        catch
                                        {
                                            total_time = 0;
                                        }
                                        // For example, a code seen with 2.5 minutes and then 1.0
                                        // minute ends as (3.5, 2).
                                        if (dic_value.ContainsKey(error_code))
                                        {
                                            dic_value[error_code] = new ValueTuple<double, int>(dic_value[error_code].Item1 + total_time, dic_value[error_code].Item2 + 1);
                                        }
                                        else
                                        {
                                            dic_value[error_code] = new ValueTuple<double, int>(total_time, 1);

                                        }
                                    }

                                }
                                // The rows come out in the dictionary's enumeration order, which
                                // is not sorted by code or by time.
                                foreach (var v in dic_value)
                                {
                                    string error_info = "";
                                    try
                                    {
                                        // Codes without an entry in Errors_info get empty text,
                                        // because the KeyNotFoundException is caught.
                                        error_info = Errors_info[v.Key];
                                    }
                                    catch
                                    { }
                                    // The total is rounded to two decimals here, and the int count
                                    // becomes a double through the Data2 constructor.
                                    value.Add(new Data2(v.Key, error_info, "", Math.Round(v.Value.Item1, 2), v.Value.Item2));
                                }
                            }
                            // The commit also runs on the path with no interval, where no command
                            // was executed.
                            transaction.Commit();
                        }
                    }

                    sqlite.Close();
                    // Replaces the grid's source even when the list is empty, as it is after the
                    // missing-interval path.
                    Data_Grid.ItemsSource = value;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("读取失败！" + e, "警告！");
            }
            finally
            {
                sqlite.Close();
            }
        }

        /// <summary>
        /// Closes the date-range panel. The model panel is hidden as well, so both panels end up
        /// hidden.
        /// </summary>
        private void picker_close_button_Click(object sender, RoutedEventArgs e)
        {
            DatePickers.Visibility = Visibility.Hidden;
            Model_select.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Does the same as the other close button, hiding both panels.
        /// </summary>
        private void Model_select_close_button_Click(object sender, RoutedEventArgs e)
        {
            DatePickers.Visibility = Visibility.Hidden;
            Model_select.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Re-runs the current query with the flags as they stand. A model filter used earlier has
        /// already been cleared by then.
        /// </summary>
        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            read_data();
        }
    }
}
