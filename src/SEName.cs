/// <summary>
/// SENameクラス
/// </summary>
public class SEName
{
    /// <summary>SE名「bossdead」</summary>
    public const string bossdead = "bossdead";
    /// <summary>SE名「critical」</summary>
    public const string critical = "critical";
    /// <summary>SE名「enemydead」</summary>
    public const string enemydead = "enemydead";
    /// <summary>SE名「enemyselect」</summary>
    public const string enemyselect = "enemyselect";
    /// <summary>SE名「se_00_enemystance」</summary>
    public const string se_00_enemystance = "se_00_enemystance";
    /// <summary>SE名「se_00_magic」</summary>
    public const string se_00_magic = "se_00_magic";
    /// <summary>SE名「se_00_ws」</summary>
    public const string se_00_ws = "se_00_ws";
    /// <summary>SE名「se_effect_attr1」</summary>
    public const string se_effect_attr1 = "se_effect_attr1";
    /// <summary>SE名「se_effect_attr10」</summary>
    public const string se_effect_attr10 = "se_effect_attr10";
    /// <summary>SE名「se_effect_attr11」</summary>
    public const string se_effect_attr11 = "se_effect_attr11";
    /// <summary>SE名「se_effect_attr12」</summary>
    public const string se_effect_attr12 = "se_effect_attr12";
    /// <summary>SE名「se_effect_attr2」</summary>
    public const string se_effect_attr2 = "se_effect_attr2";
    /// <summary>SE名「se_effect_attr20」</summary>
    public const string se_effect_attr20 = "se_effect_attr20";
    /// <summary>SE名「se_effect_attr21」</summary>
    public const string se_effect_attr21 = "se_effect_attr21";
    /// <summary>SE名「se_effect_attr3」</summary>
    public const string se_effect_attr3 = "se_effect_attr3";
    /// <summary>SE名「se_hp_auto_recovery」</summary>
    public const string se_hp_auto_recovery = "se_hp_auto_recovery";
    /// <summary>SE名「se_mp_auto_recovery」</summary>
    public const string se_mp_auto_recovery = "se_mp_auto_recovery";
    /// <summary>SE名「se_skill_1001」</summary>
    public const string se_skill_1001 = "se_skill_1001";
    /// <summary>SE名「se_skill_101」</summary>
    public const string se_skill_101 = "se_skill_101";
    /// <summary>SE名「se_skill_1011」</summary>
    public const string se_skill_1011 = "se_skill_1011";
    /// <summary>SE名「se_skill_102」</summary>
    public const string se_skill_102 = "se_skill_102";
    /// <summary>SE名「se_skill_1021」</summary>
    public const string se_skill_1021 = "se_skill_1021";
    /// <summary>SE名「se_skill_103」</summary>
    public const string se_skill_103 = "se_skill_103";
    /// <summary>SE名「se_skill_1031」</summary>
    public const string se_skill_1031 = "se_skill_1031";
    /// <summary>SE名「se_skill_104」</summary>
    public const string se_skill_104 = "se_skill_104";
    /// <summary>SE名「se_skill_1041」</summary>
    public const string se_skill_1041 = "se_skill_1041";
    /// <summary>SE名「se_skill_105」</summary>
    public const string se_skill_105 = "se_skill_105";
    /// <summary>SE名「se_skill_1051」</summary>
    public const string se_skill_1051 = "se_skill_1051";
    /// <summary>SE名「se_skill_106」</summary>
    public const string se_skill_106 = "se_skill_106";
    /// <summary>SE名「se_skill_1061」</summary>
    public const string se_skill_1061 = "se_skill_1061";
    /// <summary>SE名「se_skill_107」</summary>
    public const string se_skill_107 = "se_skill_107";
    /// <summary>SE名「se_skill_108」</summary>
    public const string se_skill_108 = "se_skill_108";
    /// <summary>SE名「se_skill_109」</summary>
    public const string se_skill_109 = "se_skill_109";
    /// <summary>SE名「se_skill_110」</summary>
    public const string se_skill_110 = "se_skill_110";
    /// <summary>SE名「se_skill_111」</summary>
    public const string se_skill_111 = "se_skill_111";
    /// <summary>SE名「se_skill_112」</summary>
    public const string se_skill_112 = "se_skill_112";
    /// <summary>SE名「se_skill_113」</summary>
    public const string se_skill_113 = "se_skill_113";
    /// <summary>SE名「se_skill_114」</summary>
    public const string se_skill_114 = "se_skill_114";
    /// <summary>SE名「se_skill_115」</summary>
    public const string se_skill_115 = "se_skill_115";
    /// <summary>SE名「se_skill_116」</summary>
    public const string se_skill_116 = "se_skill_116";
    /// <summary>SE名「se_skill_2001」</summary>
    public const string se_skill_2001 = "se_skill_2001";
    /// <summary>SE名「se_skill_2011」</summary>
    public const string se_skill_2011 = "se_skill_2011";
    /// <summary>SE名「se_skill_2021」</summary>
    public const string se_skill_2021 = "se_skill_2021";
    /// <summary>SE名「se_skill_2031」</summary>
    public const string se_skill_2031 = "se_skill_2031";
    /// <summary>SE名「se_skill_2041」</summary>
    public const string se_skill_2041 = "se_skill_2041";
    /// <summary>SE名「se_skill_2051」</summary>
    public const string se_skill_2051 = "se_skill_2051";
    /// <summary>SE名「se_skill_2061」</summary>
    public const string se_skill_2061 = "se_skill_2061";
    /// <summary>SE名「se_skill_2071」</summary>
    public const string se_skill_2071 = "se_skill_2071";
    /// <summary>SE名「se_skill_2081」</summary>
    public const string se_skill_2081 = "se_skill_2081";
    /// <summary>SE名「se_skill_2091」</summary>
    public const string se_skill_2091 = "se_skill_2091";
    /// <summary>SE名「se_skill_3001」</summary>
    public const string se_skill_3001 = "se_skill_3001";
    /// <summary>SE名「se_skill_3011」</summary>
    public const string se_skill_3011 = "se_skill_3011";
    /// <summary>SE名「se_skill_3021」</summary>
    public const string se_skill_3021 = "se_skill_3021";
    /// <summary>SE名「se_skill_3031」</summary>
    public const string se_skill_3031 = "se_skill_3031";
    /// <summary>SE名「se_skill_3041」</summary>
    public const string se_skill_3041 = "se_skill_3041";
    /// <summary>SE名「se_skill_3051」</summary>
    public const string se_skill_3051 = "se_skill_3051";
    /// <summary>SE名「se_skill_3061」</summary>
    public const string se_skill_3061 = "se_skill_3061";
    /// <summary>SE名「se_skill_4001」</summary>
    public const string se_skill_4001 = "se_skill_4001";
    /// <summary>SE名「se_skill_4011」</summary>
    public const string se_skill_4011 = "se_skill_4011";
    /// <summary>SE名「se_skill_4021」</summary>
    public const string se_skill_4021 = "se_skill_4021";
    /// <summary>SE名「se_skill_4031」</summary>
    public const string se_skill_4031 = "se_skill_4031";
    /// <summary>SE名「se_skill_4041」</summary>
    public const string se_skill_4041 = "se_skill_4041";
    /// <summary>SE名「se_skill_4051」</summary>
    public const string se_skill_4051 = "se_skill_4051";
    /// <summary>SE名「se_skill_4061」</summary>
    public const string se_skill_4061 = "se_skill_4061";
    /// <summary>SE名「se_skill_4071」</summary>
    public const string se_skill_4071 = "se_skill_4071";
    /// <summary>SE名「se_skill_4081」</summary>
    public const string se_skill_4081 = "se_skill_4081";
    /// <summary>SE名「se_skill_4091」</summary>
    public const string se_skill_4091 = "se_skill_4091";
    /// <summary>SE名「se_skill_4101」</summary>
    public const string se_skill_4101 = "se_skill_4101";
    /// <summary>SE名「se_skill_4111」</summary>
    public const string se_skill_4111 = "se_skill_4111";
    /// <summary>SE名「se_skill_5001」</summary>
    public const string se_skill_5001 = "se_skill_5001";
    /// <summary>SE名「se_skill_5011」</summary>
    public const string se_skill_5011 = "se_skill_5011";
    /// <summary>SE名「se_skill_5021」</summary>
    public const string se_skill_5021 = "se_skill_5021";
    /// <summary>SE名「se_skill_5031」</summary>
    public const string se_skill_5031 = "se_skill_5031";
    /// <summary>SE名「se_skill_5041」</summary>
    public const string se_skill_5041 = "se_skill_5041";
    /// <summary>SE名「se_skill_5051」</summary>
    public const string se_skill_5051 = "se_skill_5051";
    /// <summary>SE名「se_skill_5061」</summary>
    public const string se_skill_5061 = "se_skill_5061";
    /// <summary>SE名「se_skill_5071」</summary>
    public const string se_skill_5071 = "se_skill_5071";
    /// <summary>SE名「se_skill_5081」</summary>
    public const string se_skill_5081 = "se_skill_5081";
    /// <summary>SE名「se_skill_5091」</summary>
    public const string se_skill_5091 = "se_skill_5091";
    /// <summary>SE名「se_skill_5101」</summary>
    public const string se_skill_5101 = "se_skill_5101";
    /// <summary>SE名「se_skill_5111」</summary>
    public const string se_skill_5111 = "se_skill_5111";
    /// <summary>SE名「se_skill_5121」</summary>
    public const string se_skill_5121 = "se_skill_5121";
    /// <summary>SE名「se_skill_5131」</summary>
    public const string se_skill_5131 = "se_skill_5131";
    /// <summary>SE名「se_skill_5151」</summary>
    public const string se_skill_5151 = "se_skill_5151";
    /// <summary>SE名「se_skill_5161」</summary>
    public const string se_skill_5161 = "se_skill_5161";
    /// <summary>SE名「se_skill_5171」</summary>
    public const string se_skill_5171 = "se_skill_5171";
    /// <summary>SE名「se_skill_5181」</summary>
    public const string se_skill_5181 = "se_skill_5181";
    /// <summary>SE名「se_skill_6001」</summary>
    public const string se_skill_6001 = "se_skill_6001";
    /// <summary>SE名「se_skill_6011」</summary>
    public const string se_skill_6011 = "se_skill_6011";
    /// <summary>SE名「se_skill_6021」</summary>
    public const string se_skill_6021 = "se_skill_6021";
    /// <summary>SE名「se_skill_6031」</summary>
    public const string se_skill_6031 = "se_skill_6031";
    /// <summary>SE名「se_skill_6041」</summary>
    public const string se_skill_6041 = "se_skill_6041";
    /// <summary>SE名「se_skill_6051」</summary>
    public const string se_skill_6051 = "se_skill_6051";
    /// <summary>SE名「se_skill_6061」</summary>
    public const string se_skill_6061 = "se_skill_6061";
    /// <summary>SE名「se_skill_6071」</summary>
    public const string se_skill_6071 = "se_skill_6071";
    /// <summary>SE名「se_skill_6081」</summary>
    public const string se_skill_6081 = "se_skill_6081";
    /// <summary>SE名「se_skill_6091」</summary>
    public const string se_skill_6091 = "se_skill_6091";
    /// <summary>SE名「se_skill_6101」</summary>
    public const string se_skill_6101 = "se_skill_6101";
    /// <summary>SE名「se_skill_6111」</summary>
    public const string se_skill_6111 = "se_skill_6111";
    /// <summary>SE名「se_skill_6121」</summary>
    public const string se_skill_6121 = "se_skill_6121";
    /// <summary>SE名「se_skill_6131」</summary>
    public const string se_skill_6131 = "se_skill_6131";
    /// <summary>SE名「se_skill_6141」</summary>
    public const string se_skill_6141 = "se_skill_6141";
    /// <summary>SE名「se_skill_6151」</summary>
    public const string se_skill_6151 = "se_skill_6151";
    /// <summary>SE名「se_skill_6161」</summary>
    public const string se_skill_6161 = "se_skill_6161";
    /// <summary>SE名「se_skill_7001」</summary>
    public const string se_skill_7001 = "se_skill_7001";
    /// <summary>SE名「se_skill_7011」</summary>
    public const string se_skill_7011 = "se_skill_7011";
    /// <summary>SE名「se_skill_7021」</summary>
    public const string se_skill_7021 = "se_skill_7021";
    /// <summary>SE名「se_skill_7031」</summary>
    public const string se_skill_7031 = "se_skill_7031";
    /// <summary>SE名「se_skill_7041」</summary>
    public const string se_skill_7041 = "se_skill_7041";
    /// <summary>SE名「se_skill_7051」</summary>
    public const string se_skill_7051 = "se_skill_7051";
    /// <summary>SE名「se_skill_7071」</summary>
    public const string se_skill_7071 = "se_skill_7071";
    /// <summary>SE名「se_skill_7081」</summary>
    public const string se_skill_7081 = "se_skill_7081";
    /// <summary>SE名「se_skill_7091」</summary>
    public const string se_skill_7091 = "se_skill_7091";
    /// <summary>SE名「se_skill_7101」</summary>
    public const string se_skill_7101 = "se_skill_7101";
    /// <summary>SE名「se_skill_8011」</summary>
    public const string se_skill_8011 = "se_skill_8011";
    /// <summary>SE名「se_skill_8021」</summary>
    public const string se_skill_8021 = "se_skill_8021";
    /// <summary>SE名「se_skill_8031」</summary>
    public const string se_skill_8031 = "se_skill_8031";
    /// <summary>SE名「se_skill_8041」</summary>
    public const string se_skill_8041 = "se_skill_8041";
    /// <summary>SE名「se_skill_8051」</summary>
    public const string se_skill_8051 = "se_skill_8051";
    /// <summary>SE名「se_skill_8061」</summary>
    public const string se_skill_8061 = "se_skill_8061";
    /// <summary>SE名「se_skill_8071」</summary>
    public const string se_skill_8071 = "se_skill_8071";
    /// <summary>SE名「se_skill_8081」</summary>
    public const string se_skill_8081 = "se_skill_8081";
    /// <summary>SE名「se_skill_8091」</summary>
    public const string se_skill_8091 = "se_skill_8091";
    /// <summary>SE名「se_skill_8101」</summary>
    public const string se_skill_8101 = "se_skill_8101";
    /// <summary>SE名「se_skill_8111」</summary>
    public const string se_skill_8111 = "se_skill_8111";
    /// <summary>SE名「se_skill_8121」</summary>
    public const string se_skill_8121 = "se_skill_8121";
    /// <summary>SE名「se_skill_8131」</summary>
    public const string se_skill_8131 = "se_skill_8131";
    /// <summary>SE名「se_skill_8141」</summary>
    public const string se_skill_8141 = "se_skill_8141";
    /// <summary>SE名「se_skill_8151」</summary>
    public const string se_skill_8151 = "se_skill_8151";
    /// <summary>SE名「se_skill_8161」</summary>
    public const string se_skill_8161 = "se_skill_8161";
    /// <summary>SE名「se_skill_8171」</summary>
    public const string se_skill_8171 = "se_skill_8171";
    /// <summary>SE名「se_skill_8181」</summary>
    public const string se_skill_8181 = "se_skill_8181";
    /// <summary>SE名「se_skill_8191」</summary>
    public const string se_skill_8191 = "se_skill_8191";
    /// <summary>SE名「se_skill_8201」</summary>
    public const string se_skill_8201 = "se_skill_8201";
    /// <summary>SE名「se_skill_8211」</summary>
    public const string se_skill_8211 = "se_skill_8211";
    /// <summary>SE名「se_skill_8231」</summary>
    public const string se_skill_8231 = "se_skill_8231";
    /// <summary>SE名「se_skill_8261」</summary>
    public const string se_skill_8261 = "se_skill_8261";
    /// <summary>SE名「se_skill_8271」</summary>
    public const string se_skill_8271 = "se_skill_8271";
    /// <summary>SE名「se_skill_8281」</summary>
    public const string se_skill_8281 = "se_skill_8281";
    /// <summary>SE名「se_skill_8291」</summary>
    public const string se_skill_8291 = "se_skill_8291";

    /// <summary>全ての値</summary>
    public static readonly string[] names = new string[]
    {
        bossdead,
        critical,
        enemydead,
        enemyselect,
        se_00_enemystance,
        se_00_magic,
        se_00_ws,
        se_effect_attr1,
        se_effect_attr10,
        se_effect_attr11,
        se_effect_attr12,
        se_effect_attr2,
        se_effect_attr20,
        se_effect_attr21,
        se_effect_attr3,
        se_hp_auto_recovery,
        se_mp_auto_recovery,
        se_skill_1001,
        se_skill_101,
        se_skill_1011,
        se_skill_102,
        se_skill_1021,
        se_skill_103,
        se_skill_1031,
        se_skill_104,
        se_skill_1041,
        se_skill_105,
        se_skill_1051,
        se_skill_106,
        se_skill_1061,
        se_skill_107,
        se_skill_108,
        se_skill_109,
        se_skill_110,
        se_skill_111,
        se_skill_112,
        se_skill_113,
        se_skill_114,
        se_skill_115,
        se_skill_116,
        se_skill_2001,
        se_skill_2011,
        se_skill_2021,
        se_skill_2031,
        se_skill_2041,
        se_skill_2051,
        se_skill_2061,
        se_skill_2071,
        se_skill_2081,
        se_skill_2091,
        se_skill_3001,
        se_skill_3011,
        se_skill_3021,
        se_skill_3031,
        se_skill_3041,
        se_skill_3051,
        se_skill_3061,
        se_skill_4001,
        se_skill_4011,
        se_skill_4021,
        se_skill_4031,
        se_skill_4041,
        se_skill_4051,
        se_skill_4061,
        se_skill_4071,
        se_skill_4081,
        se_skill_4091,
        se_skill_4101,
        se_skill_4111,
        se_skill_5001,
        se_skill_5011,
        se_skill_5021,
        se_skill_5031,
        se_skill_5041,
        se_skill_5051,
        se_skill_5061,
        se_skill_5071,
        se_skill_5081,
        se_skill_5091,
        se_skill_5101,
        se_skill_5111,
        se_skill_5121,
        se_skill_5131,
        se_skill_5151,
        se_skill_5161,
        se_skill_5171,
        se_skill_5181,
        se_skill_6001,
        se_skill_6011,
        se_skill_6021,
        se_skill_6031,
        se_skill_6041,
        se_skill_6051,
        se_skill_6061,
        se_skill_6071,
        se_skill_6081,
        se_skill_6091,
        se_skill_6101,
        se_skill_6111,
        se_skill_6121,
        se_skill_6131,
        se_skill_6141,
        se_skill_6151,
        se_skill_6161,
        se_skill_7001,
        se_skill_7011,
        se_skill_7021,
        se_skill_7031,
        se_skill_7041,
        se_skill_7051,
        se_skill_7071,
        se_skill_7081,
        se_skill_7091,
        se_skill_7101,
        se_skill_8011,
        se_skill_8021,
        se_skill_8031,
        se_skill_8041,
        se_skill_8051,
        se_skill_8061,
        se_skill_8071,
        se_skill_8081,
        se_skill_8091,
        se_skill_8101,
        se_skill_8111,
        se_skill_8121,
        se_skill_8131,
        se_skill_8141,
        se_skill_8151,
        se_skill_8161,
        se_skill_8171,
        se_skill_8181,
        se_skill_8191,
        se_skill_8201,
        se_skill_8211,
        se_skill_8231,
        se_skill_8261,
        se_skill_8271,
        se_skill_8281,
        se_skill_8291
    };
}
