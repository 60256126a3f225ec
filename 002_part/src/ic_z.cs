/*
 * Holds the program's shared state and its general helper routines. One instance carries settings,
 * session and login fields, language texts and references to the SQL, socket, screen, form and
 * program objects, and it passes itself to the helper objects it creates. The constructor runs
 * set(), which reads the environment and builds the SQL and socket helpers, the default font, the
 * eleven colour brushes and the two login field definitions. lang() must then load the language
 * file before the txt_* indices and login columns are valid, and option() loads the server
 * settings line and configures the database through set_db_soft. Many methods report failure as a
 * nonzero int and leave the reason in err_s.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO;

public class ic_z
{
    //======================================================
    //  定数(プログラムID変更はbegin_program_s,sql番号変更は ic_sql
    //======================================================
    //  コマンド
    public readonly string[] command_sx = {
        "BACK",             //  000  INPが表示文字数外（前方スクロール)
        "BAT_SERVER",       //  001  I5SRVC起動
        "BEEP",             //  002  BEEPを鳴らす
        "COMMAND",          //  003  コマンプロンプトを起動
        "COMPUTE",          //  004  (数値)=(式)の演算（丸め)
        "COMPUTE_CUT",      //  005  (数値)=(式)の演算（切捨）
        "COPY_FILE",        //  006  ファイルのコピー
        "COPY_TABLE",       //  007  テーブルのコピー
        "CREATE_INDEX",     //  008  INDEXのCREATE
        "CREATE_OBJECT",    //  009  プロシージャ、ビューのCREATE
        "CREATE_TABLE1",    //  010  テーブルのCREATE(1)
        "CREATE_TABLE2",    //  011  テーブルのCREATE(2)
        "DIR",              //  012  ディレクトリファイルの一覧表示(1)
        "DIR_NEXT",         //  013  ディレクトリファイルの一覧表示(2)
        "DIR_DIR",          //  014  ディレクトリの一覧表示(1)
        "DIR_DIR_NEXT",     //  015  ディレクトリの一覧表示(2)
        "DROP_INDEX",       //  016  インデックスのDROP
        "DROP_OBJECT",      //  017  プロシージャ、ビューのDROP
        "DROP_TABLE",       //  018  テーブルのDROP
        "ERASE_FILE",       //  019  ファイルを削除
        "ERROR",            //  020  異常終了
        "EXE",              //  021  EXE
        "EXE_I",            //  022  EXE(I5)
        "EXE_WAIT",         //  023  EXE(WAIT)
        "EXIT",             //  024  終了(1)
        "EXIT2",            //  025  終了(2)
        "EXIT3",            //  026  終了(3)
        "EXPORT",           //  027  表出力コマンド
        "IMPORT",           //  028  表入力コマンド
        "SQL_FILE",         //  029  SELECT文をFILEに出力
        "SQL_FILE2",        //  030  SELECT文をFILEに出力(CSV)
        "GRANT",            //  031  GRANT
        "GRANT_PERMISSION", // 032  GRANT権限設定
        "REVOKE_PERMISSION",// 033  REVOKE権限設定
        "IF",               //  034  条件ジャンプ
        "IF_FILE",          //  035  ファイルがあれば条件ジャンプ
        "IF_TABLE",         //  036  表がアクセスできれば条件ジャンプ
        "INSERT",           //  037  INSERT文実行
        "INSERT_FILE",      //  038  INSERT FILEから
        "JUMP",             //  039  ジャンプ
        "MESSAGE",          //  040  *MESSAGE* ファイルを表示して、応答待ち
        "LINK_SET",         //  041  LINK=に接続を変更
        "NOP",              //  042  何もしない
        "PROGRAM",          //  043  PROGRAM
        "OUTPUT",           //  044  LANGファイルのOUT_から
        "OUTPUT_CLEAR",     //  045  表示行初期化
        "PROGRAM",          //  046  PROGRAM
        "READ1_OPEN",       //  047  READ FILE(SQL-IN)
        "READ2_OPEN",       //  048  READ FILE
        "READ1_NEXT",       //  049  READ FILE(SQL-IN)
        "READ2_NEXT",       //  050  READ FILE
        "READ1_CLOSE",      //  051  READ FILEのCLOSE(SQL-IN)
        "READ2_CLOSE",      //  052  READ FILEのCLOSE
        "RECEIVE",          //  053  UDPの受信
        "RECEIVE_BEEP",    //  054  UDPの受信(BEEPつき)
        "REPLACE_ALL",   //  055  文字列の置換(1)
        "REPLACE_ALL2",  //  056  文字列の置換(2)
        "REPLACE_PART",     //  057  部分置換
        "REPLACE_PART_ADD", //  058  INSERT中のINPに部分文字を代入
        "REPLACE_PART_CHANGE",  //  059  CHANGE中のINPに部分文字を代入
        "REPLACE_PART_CANCEL",  //  060  CANCEL中のINPに部分文字を代入
        "SERVER_BAT",       //  061  HALT後のサーバーバッチファイル作成
        "SEND",             //  062  UDPの送信
        "SERVER_BAT",       //  063  ファイル作成
        "SERVER_GET",       //  064  Serverからコピー
        "SERVER_PUT",       //  065  Serverにコピー
        "SET",              //  066  =で代入
        "SET_DICTIONARY", //  067  データ項目定義終了後のSET
        "SET_TABLE",       //  068  表定義終了後のSET
        "SLEEP",            //  069  一時停止
        "SMTP",             //  070  SMTPの通信接続
        "SMTP_MAIL",        //  071  SMTPのメール送信
        "SPLIT_CHAR",       //  072  区切り文字で分割
        "SPLIT_FORM",       //  073  区切り文字で分割
        "SQL",              //  074  SQL文実行(SELECT除く)
        "SQL_REAL_TEST",    //  075  REAL⇒TEST
        "SQL_SET",          //  076  SQL文代入
        "SQL1",             //  077  SQL文の登録(SQL-IN)
        "SQL2",             //  078  SQL文の登録
        "SQL1_NEXT",        //  079  SQL文の次行(SQL-IN)
        "SQL2_NEXT",        //  080  SQL文の次行
        "SQL1_FIRST",       //  081  SQL文の先頭行(SQL-IN)
        "SQL2_FIRST",       //  082  SQL文の先頭行
        "TIMER",            //  083  通信待ちタイマ
        "TIMER_BEEP",       //  084  通信待ちタイマ(BEEPつき)
        "WRITE1_OPEN",      //  085  WRITE FILE(SQL-IN)
        "WRITE2_OPEN",      //  086  WRITE FILE
        "WRITE1",           //  087  行が取れなかったらFILEに書く(SQL-IN)
        "WRITE2",           //  088  行が取れなかったらFILEに書く
        "WRITE1_CLOSE",     //  089  WRITE FILEのCLOSE(SQL-IN)
        "WRITE2_CLOSE",     //  090  WRITE FILEのCLOSE
    };
    //  エラー処理
    public readonly int ROLLBACK = 1;   //  全更新を戻す
    /// <summary>
    /// Default size of the character grid; the two-argument constructor copies these into
    /// form_x_desktop and form_y_desktop.
    /// </summary>
    public readonly int X_MAX = 80;
    public readonly int Y_MAX = 25;
    //  ログインセキュリティ処理
    public readonly int SECURITY_ON = 1;     //  ログインチェックのみ
    /// <summary>
    /// Has no initializer, so it is 0; process_i adds the person, permission and password arguments
    /// whenever sw_security differs from it.
    /// </summary>
    public readonly int SECURITY_OFF;        //  ログインチェックをしない
    public readonly int SECURITY_ADMIN = 5;  //  ADMINモード
    public char head_c = 'N';
    //  BAT-MENU RECEIVE
    public string inp_out_s = "INP";        //  メニューのINP=OUT=?
    //==================================================
    // 通信メッセージ
    //==================================================
    public string receive_lang_s = string.Empty;            //    LANG
    public string receive_system_s = string.Empty;          //    SYSTEM
    public string receive_job_s = string.Empty;             //    JOB
    public string receive_person_s = string.Empty;          //    PERSON
    public string receive_computer_name_s = string.Empty;   // COMPUTER_NAME
    public string receive_s = string.Empty;                 //  JOB="JOB" ↓ PERSON="PERSON"
    public string receive_sw_s = "0";                       //  RECEIVE SW
    /// <summary>
    /// Gets two input definitions in set(): index 0 for the person ID and index 1 for the password.
    /// lang() later sets their column from the widths of the PERSON and PASSWORD label texts.
    /// </summary>
    public ArrayList security_a = new ArrayList();
    public string VERSION_S;                            //  version
    /// <summary>
    /// IV_S is 'I' plus the first version number; read_program builds the menu script file name
    /// from it, so set() must have run before.
    /// </summary>
    public string IV_S;                                 //  I+version1
    public readonly int SERVICE_PORT_NO = 65432;    //  I5SRVCのPORT番号
    public string SERVICE_NAME_S = "I5SRVC";                //  I5SRVCのserver_name

    public int sw_cgi;
    /// <summary>
    /// Separator used whenever this class joins path parts, as in read_program, lang, log_file and
    /// time_send.
    /// </summary>
    public readonly string DIR_S = "/";
    /// <summary>
    /// Appended to I5MENU when server_halt_exe builds the executable name.
    /// </summary>
    public readonly string OS_S = "U";                            //  OS_S="U","M","N" I5MENU,I5MENUQ,I5MENUN exe
    public readonly string RM_S = "RM";                            //  リモートコマンド名称
    /// <summary>
    /// Has no initializer, so COMMIT is 0 while ROLLBACK is 1; both are passed as the first
    /// argument of sql_o.sql_close.
    /// </summary>
    public readonly int COMMIT;

    //======================================================
    //  変数
    //======================================================
    //  処理
    public string[] parameter_sx;
    public int sw_exe;  //  1=exeで起動された
    /// <summary>
    /// prog is the read position inside the current script line prog_s, and prog_c receives the
    /// delimiter at which prog_word or prog_skip stopped; the three are moved together.
    /// </summary>
    public int prog; public string prog_s; public string prog_save_s; public char prog_c = ' '; //  スクリプト解析
    public int sw_program = -1;  //  -1=メニュー、0=ファンクション、1=アクション、2=インサート、3=チェンジ、4=キャンセル、5=修正ファンクション
    public int sw_setup;
    public int sw_click;
    public int sw_mouse = -1;    // -1なし、1=左クリック、3=右クリック、-3=ドラッグ    
    public int sw_security;  //  セキュリティ有=1
    public int sw_job_use;   //  0=ジョブ起動回数済み
    public int sw_return_sql;    //  RETURN SQL=1
    public int scroll_x_now;     //  水平スクロール
    public int x_now;   public int y_now;      //  座標
    public int scroll_y_now;       //  垂直スクロール
    public ic_program_list program_list_o;
    public ic_program program_o;
    public int timer;
    public int sw_beep;  public int sw_beep_udp;
    public int sql_limit;        //  1画面の入力件数
    public int sw_refresh;       public int sql_count;
    public ic_sql sql_o;    //  C_SQL関係

    public int sw_err;  public int sw_exit;  public int split_count;
    public int sw_use_job;       // JOB回数カウントflag
    public ic_socket socket_o;
    /// <summary>
    /// Left at its default of 0. kind_code returns it for nonspacing combining marks, and the width
    /// helpers count such marks as zero columns and attach them to the character before them.
    /// </summary>
    public readonly int UNION;
    public ic_paint mouse_paint_o;
    /// <summary>
    /// sc_o and form_o are set only by the two-argument constructor; read_program and title_bar
    /// need them.
    /// </summary>
    public ic_sc sc_o;
    public ic_form form_o;
    public int sw_err_msg;
    public int sw_on_listbox;
    public int font_height;      public int x_font;  public int y_font;      //  フォントのサイズ
    public int sw_keyboard;  //  キーボードフォーム表示=1
    public int sw_on_keyboard;        //  ﾀｯﾁﾊﾟﾈﾙｷｰﾎﾞｰﾄﾞの表示中フラグ 1=表示中
    public int form_x_desktop;  public int form_y_desktop;     //  デスクトップスクリーンの文字単位の大きさ（文字幅、高さ)

    public int txt_xx_1;
    public int txt_ok_0;
    public int txt_ok_1;
    public int txt_ok_2;
    public int txt_ok_3;
    public int txt_ng_1;
    public int txt_xx_none;      public int txt_ng_none;     public int txt_ng_same;
    public int txt_ng_xxxx;      public int txt_ng_find;     public int txt_ng_data;
    public int txt_person;       public int txt_person_cnt; 
    public int txt_password;      public int txt_password_cnt; 
    public int txt_run;
    public int txt_not_found;
    public int txt_start_0;      public int txt_start_1;     public int txt_start_2;
    public int txt_start_3;
    /// <summary>
    /// Defaults to 0, which is the position of 'W' in color_s, so brush('W') returns the white
    /// brush built in set().
    /// </summary>
    public readonly int WHITE;

    public System.Drawing.Font font_o;          public System.Drawing.Brush[] brush_ox;
    public Graphics graphics_o;

    public int db_reacord_cnt; public int db_attr_cnt;      public int db_record_cnt;       public int db_column_cnt;       public int db_affected_cnt;
    /// <summary>
    /// Only the two-argument constructor creates this writer, so window_begin and window_end need
    /// an instance built that way.
    /// </summary>
    private ic_write window_write_o;
    public ic_listbox listbox_o;
    /// <summary>
    /// One StringFormat shared by every DrawString call in draw_string.
    /// </summary>
    private System.Drawing.StringFormat sf_o;
    public string computer_s;        //  ＪＯＢ実行パソコン名称
    public string os_drive_s;
    public string os_ver_s;   //  OSバージョン
    public string cgi_info_s = string.Empty; public string cgi_info_begin_s = string.Empty;   //  CGI情報
    public string cgi_info_job_s = string.Empty; public string cgi_info_end_s = string.Empty;   //  CGI情報
    public string sql_program_s = string.Empty;    //  sql
    public char program_c = 'M';  //  プログラム対象  M:PROGRAM,J:JOB_TABLE
    /// <summary>
    /// Scratch return code kept as a field; log_file, error_log and server_halt_exe store into it.
    /// </summary>
    private int rc;
    //  メニューチャート
    public string window_s = "00";
    /// <summary>
    /// Name of the window slot file taken by window_begin; window_end closes and deletes only when
    /// this is non-empty.
    /// </summary>
    private string window_file_s = string.Empty;
    public string pass_date_s = string.Empty;
    //  書式
    public readonly int HALF = 1;
    public readonly int FULL = 2;
    public readonly int KANA = 3;
    /// <summary>
    /// FOCUS_OFF_TO_ON has no initializer and is 0, which places it between FOCUS_OFF (-1) and
    /// FOCUS_ON_TO_ON (1).
    /// </summary>
    public readonly int SURROGATE = 4; public readonly int FOCUS_OFF_TO_ON;
    public int sw_focus = -2;    //  非表示−＞表示=-2 －１＝表示のとき操作なし 2=mouse move

    public int timeout_connect = 30;
    public int timeout_sql = 600;
    public string path_s = string.Empty;
    public string setup_s = string.Empty;
    /// <summary>
    /// Ten-character job code. job_program cuts it into 4+2+2+2 parts for the menu key columns, so
    /// a shorter value makes Substring throw there.
    /// </summary>
    public string job_s = "ZZZZ000000";
    public string hh_s = string.Empty; public string mm_s = string.Empty;   //  プログラム起動時刻（時分）
    /// <summary>
    /// These defaults, together with menu_security_s 'A' and menu_kind_s 'INPUT' further down, are
    /// the values under which menu_check lets every switch pass.
    /// </summary>
    public string menu_permission_s = "ZZZZ"; public string lang_s = "JA";

    public int font_org_i = 12;
    public string font_org_s = "MS Gothic";
    public string font_s = "MS Gothic";
   public string lang_system_s = string.Empty;
    /// <summary>
    /// test_s selects REAL or TEST behaviour: job_program, error_log, use_job and set_password test
    /// it, and it is the last part of the temporary path.
    /// </summary>
    public string real_test_s = "REAL";
    public string text_s = string.Empty;
    public string test_s = "REAL";
    public string time_s = string.Empty;

    public string server_name_s = string.Empty;      //　サーバー名称    
    public string system_s = string.Empty; public string system_name_s = string.Empty;
    public string db_s = string.Empty;     //  データベースソフト
    //
    public string err_s = string.Empty;  public string err2_s = string.Empty; public string err3_s = string.Empty;
    public string menu0_s = "ZZZZ";
    public string menu1_s = "00";
    public string menu2_s = "00";
    public string menu3_s = "00";
    public string scroll_s = string.Empty;
    /// <summary>
    /// trace() writes to trace_s using trace_add_s as the open mode; the mode starts as 'OT' and
    /// becomes 'ADD' after the first trace line.
    /// </summary>
    public string trace_s = "_TRACE.TXT";
    public string trace_add_s = "OT";
    public string sw_trace_s = string.Empty;
    public string exe_name_s = string.Empty;
    public string exe_option_s = string.Empty;
    public string exe_param_s = "30/600";
    public string exe_path_s = string.Empty;
    public string password_s = string.Empty;
    public string job_name_s = string.Empty;
    public string title_s = string.Empty;
    public readonly int LIGHTGRAY = 1;
    public readonly int BACKCOLOR = 2;
    public readonly int DARKGRAY = 3;
    /// <summary>
    /// Colour indexes into brush_ox. Each equals the position of its letter in color_s, so brush()
    /// can map a letter straight to the same index.
    /// </summary>
    public readonly int BLACK = 4;   public readonly int YELLOW = 5;   public readonly int RED = 6;   public readonly int GREEN = 7;   public readonly int BLUE = 8;
    public string menu_kind_s = "INPUT";     //  :INPUT,OUTPUT,ほか
    public string password_check_s = "ng";    //  パスワードチェック
    public string password64_check_s = "NG";    //  パスワードチェック
    public string db_soft_s = string.Empty;     //　データベースソフト
    public string password_test_s = string.Empty;
    public string password_real_s = string.Empty;
    public string menu_security_s = "A";
    public string password_link_s = string.Empty;
    public string instance_s = string.Empty;  public string registry_key_s = string.Empty;
    public string db_error_s = string.Empty;
    public string registry_s = string.Empty;
    public string permission_s = "ZZ";
    public string person_s = " ";    //  ユーザーＩＤ
    public string person_name_s = string.Empty;    //  ユーザー名
    public string sql_s = string.Empty;  //  sql

    public string begin_program_s = "NOT";    //  最初のプログラム名称

    /// <summary>
    /// Order and separator that datetime_edit uses when called with i_sw 1.
    /// </summary>
    public string date_ymd_s = "Y";
    public string date_sep_s = "-";
    public string page_sw_s = string.Empty; //  ページメニュー時のsw ZZZZ文字列
    public int db_cancel = -1;
    /// <summary>
    /// common_a, fix_a and sw_a hold ic_data entries found by name; fix_a and sw_a are filled by
    /// init_fix and init_sw.
    /// </summary>
    public System.Collections.ArrayList common_a = new System.Collections.ArrayList();
    public System.Collections.ArrayList fix_a = new System.Collections.ArrayList();
    public System.Collections.ArrayList sw_a = new System.Collections.ArrayList();
    public System.Collections.ArrayList person_a = new System.Collections.ArrayList();

    /// <summary>
    /// lang_a and lang_name_a are parallel lists: the same index gives a key and its text.
    /// </summary>
    public System.Collections.ArrayList lang_a = new System.Collections.ArrayList();
    public System.Collections.ArrayList lang_name_a = new System.Collections.ArrayList();
    /// <summary>
    /// read_program clears both; program_a receives the program lines and program_name_a the job
    /// names that supply them.
    /// </summary>
    public System.Collections.ArrayList program_a = new System.Collections.ArrayList();
    public System.Collections.ArrayList program_name_a = new System.Collections.ArrayList();
    /// <summary>
    /// Eleven colour letters whose positions line up with the eleven brushes created in set();
    /// brush() searches this string.
    /// </summary>
    private readonly string color_s = "WLNDXYRGBEP";
    public readonly int FOCUS_START = -2;
    public readonly int FOCUS_OFF = -1;
    public readonly int FOCUS_ON_TO_ON = 1;
    public readonly int FOCUS_MOUSE_MOVE = 2;
    public ic_db db_o = new ic_db();
    /// <summary>
    /// The check2_* strings are comma-separated lists laid out as alternating code and label
    /// entries, where the first code may be empty, as in ',Normal,C,No Comma,Z,Display 0'.
    /// </summary>
    public readonly string check2_type1_decimal_s = "+,{Numeric}.[0-9],-,{Numeric}-.[0-9]";
    public readonly string check2_type2_decimal_s = ",Normal,C,No Comma,Z,Display 0";
    public readonly string check2_type1_nchar_s = "J,Japanese Only,N,Name[0-9A-Z_(Japanese)],/,All,*,All+IME,!,Full All,:,File Name(Japanese)";
    /// <summary>
    /// The type1 codes of the nchar list above; sql_data puts db_o.n_s in front of quoted values
    /// whose type1_s starts with one of them.
    /// </summary>
    public readonly string type1_nchar_s = "JN/*!:";
    public readonly string check2_type1_char_s = ",Default,9,[0-9],A,[0-9A-Z],B,BarCode39,C,[0-9A-Z] or -,D,Date(8),H,ASCII ALL,I,File Name,M,Name[0-9A-Z_],S,String(ASCII)[^`\"{}]],T,DateTime(17),U,Upper(ASCII)[^ `\"{}]],V,(ASCII)[^ ],Z,[A-Z]";
    public readonly string check2_type1_float_s = "F,Float";
    public readonly string check2_type1_int_s = "+,{Numeric}[0-9],-,{Numeric}-[0-9]";
    public readonly string check2_type1_datetime_s = "E,DateTime";
    public readonly string check2_type2_nchar_s = ",Normal,I,[^IO],L,[a-z],K,Kana,*,Display *,X,[^{}]";
    /// <summary>
    /// type2 code that also makes sql_data add the db_o.n_s prefix.
    /// </summary>
    public readonly string type2_nchar_s = "K";
    public readonly string check2_type2_char_s = ",Normal,I,[^IO],L,[a-z],*,Display *,X,[^{}]";
    //========================================================
    //  コンストラクタ
    //========================================================
    //========================================================
    public ic_z()
    {
        set();
    }

    /// <summary>
    /// Builds the shared state through set() first, then the window writer, which takes this
    /// instance. It then sets the grid size to X_MAX by Y_MAX and keeps the screen and form
    /// objects.
    /// </summary>
    public ic_z(ic_sc i_sc_o, ic_form i_form_o)
    {
        set();
        window_write_o = new ic_write(this);

        form_x_desktop = X_MAX; form_y_desktop = Y_MAX;
        sc_o = i_sc_o; form_o = i_form_o;
    }
    //========================================================
    private void set()
    {
        // Runs once from either constructor. The version strings come first because IV_S becomes
        // part of file names used later.
        VERSION_S = string.Empty + ic_version.version1 + "." + ic_version.version2;
        IV_S = "I" + ic_version.version1;

        // The machine name in upper case seeds server_name_s. computer_s is the same name with '-'
        // turned into '_', and it is the value written into SQL rows and mixed into the process_i
        // password.
        server_name_s = System.Environment.MachineName.ToUpper();      //　サーバー名称
        computer_s = server_name_s.Replace('-', '_');
        os_drive_s = "/home";
        os_ver_s = System.Environment.OSVersion.ToString();
        // The executable name is the command line up to its first space, with surrounding double
        // quotes trimmed; with no space the whole command line is used. process_i starts this name
        // again.
        int i = System.Environment.CommandLine.IndexOf(' ');
        if (-1 == i)      exe_name_s = System.Environment.CommandLine.Trim(new char[] { '"' });
        else      exe_name_s = System.Environment.CommandLine.Substring(0, i).Trim(new char[] { '"' });
        exe_path_s = System.Environment.CurrentDirectory;
        
        // ic_sql is built after the environment fields and receives this instance.
        sql_o = new ic_sql(this);
        socket_o = new ic_socket();
        sf_o = new System.Drawing.StringFormat();
        // Default font from font_org_s and font_org_i; lang() rebuilds it when the language file
        // has a FONT entry.
        font_o = new System.Drawing.Font(font_org_s, font_org_i);   //  lang_file
        font_s = font_org_s;

        // One slot for each letter of color_s; slot 0 is the WHITE slot because WHITE is 0.
        brush_ox = new System.Drawing.Brush[11];
        brush_ox[WHITE] = new SolidBrush(Color.FromArgb(255, 255, 255));  //  WLNDXYRGBEP
        brush_ox[LIGHTGRAY] = new SolidBrush(Color.FromArgb(224, 224, 224));
        brush_ox[BACKCOLOR] = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
        brush_ox[DARKGRAY] = new SolidBrush(Color.FromArgb(128, 128, 128));
        brush_ox[BLACK] = new SolidBrush(Color.FromArgb(0, 0, 0));
        brush_ox[YELLOW] = new SolidBrush(Color.FromArgb(255, 255, 128));
        brush_ox[RED] = new SolidBrush(Color.FromArgb(255, 128, 192));
        brush_ox[GREEN] = new SolidBrush(Color.FromArgb(128, 255, 128));
        brush_ox[BLUE] = new SolidBrush(Color.FromArgb(128, 192, 255));
        brush_ox[9] = new SolidBrush(Color.FromArgb(255, 191, 127));
        brush_ox[10] = new SolidBrush(Color.FromArgb(192, 128, 255));

        //  IDセキュリティー用
        security_a.Add(new ic_data("ZZZZ_PERSON", string.Empty, "S", 2, 0, 8, 8, 1, this));
        // Index 0 is the person entry and index 1 the password entry. lang() writes their column
        // values by these indexes, so the order here matters.
        security_a.Add(new ic_data("ZZZZ_PASSWORD", string.Empty, "S", 2, 0, 16, 16, 1, this));

    }
    //======================================================
    //  OBJECT:  色文字からブラシ
    //======================================================
    public Brush brush(char i_color_c)
    {
        // Linear search over color_s, where the letter's position is the brush index. Any letter
        // not in the string, including lower case, falls back to the BACKCOLOR brush.
        for (int p = 0; color_s.Length > p; p++)
            if (i_color_c == color_s[p]) return brush_ox[p];
        return brush_ox[BACKCOLOR];
    }
    //======================================================
    //  OBJECT:  BEEP
    //======================================================
    public void beep()
    {
        System.Media.SystemSounds.Beep.Play();
    }
    public int change_dir(string i_s)
    {
        // Any exception from SetCurrentDirectory is caught. The path then goes into err_s and 5 is
        // returned; success returns 0.
        try
        {
            System.IO.Directory.SetCurrentDirectory(i_s);
        }
        catch
        {
            err_s = "CHANGE_DIR{" + i_s + "}";
            return 5;
        }
        return 0;
    }

    //==========================================
    //  code39
    //==========================================
    public string code39(string i_s)
    {
        // Computes a Code 39 modulo 43 check character. Each input character, upper-cased, is
        // looked up in this 43-character table and the indexes are summed. For 'AB' the indexes
        // are 10 and 11, and the sum 21 picks 'L'. A character missing from the table makes the
        // result empty.
        string tb = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        int w;
        int sum = 0;
        foreach (char s in i_s)
        {
            if (-1 != (w = tb.IndexOf(char.ToUpper(s)))) sum += w;
            else return string.Empty;
        }
        // Brings the sum into the table range; the test only skips the modulo when the sum is
        // already below 43.
        if (43 <= sum) sum %= 43;
        return tb[sum].ToString();
    }
    //========================================================
    public string comma(string i_s)
    {
        // Inserts thousands separators into the integer part of a numeric string and leaves the
        // sign and the fraction alone.
        string w_s = string.Empty;
        string wk_s = string.Empty;
        // len becomes the count of integer characters: everything up to the last '.', minus one
        // for a leading '-'. count is the number of separators needed; when it is 0 (three digits
        // or fewer) the input is returned unchanged.
        int len = i_s.LastIndexOf('.');
        if (-1 == len) len = i_s.Length;
        if (1 < i_s.Length && '-' == i_s[0]) len--;
        int count = (len - 1) / 3;
        if (0 < count)
        {
            // count now holds the number of digits before the first separator, or 3 when len is a
            // multiple of 3. The loop copies each character and emits ',' each time count reaches
            // 0. When the next character is '.' or the end, count becomes -1 and no more commas
            // follow. '1234567.89' gives '1,234,567.89' and '-1234' gives '-1,234'.
            count = len % 3;
            if (0 == count) count = 3;
            wk_s = i_s;
            w_s = string.Empty;
            for (len = 0; wk_s.Length > len; len++)
            {
                w_s += wk_s[len];
                if (len + 1 == wk_s.Length || '.' == wk_s[len + 1]) count = -1;
                if (-1 != count && '-' != wk_s[len]) count--;
                if (0 == count)
                {
                    w_s += ",";
                    count = 3;
                }
            }
        }
        else w_s = i_s;
        return w_s;
    }
    //==========================================
    // COMMAND EXE
    //==========================================
    public int command(string i_s)
    {
        // Runs the text through sh with -i -c and waits for it to end. process() refuses it when
        // the text contains '../' or '..\'.
        return process("sh", "-i -c \"" + i_s + "\"", true);
    }
    // *********************************************************************************
    // 　OBJECT         　check menu_security+kind           
    // ********************************************************************************* 
    public bool menu_check(string i_s, int i_sw)
    {
        // Returns false, with the reason in err_s, when the program may not run. A menu permission
        // other than ZZZZ blocks i_sw 1 outright and otherwise requires menu security 'A'. i_sw 0
        // also requires the INPUT menu kind, and security 'X' blocks in every case.
        if ("ZZZZ" != menu_permission_s)
        {
            if (1 == i_sw)
            {
                err_s = "(" + i_s + ") _MENU_PERMISSION != 'ZZZZ'";
                return false;
            }
            if ("A" != menu_security_s)
            {
                err_s = "(" + i_s + ")_MENU_SECURYTY != 'A'";
                return false;
            }
        }
        if ((0 == i_sw) && ("INPUT" != menu_kind_s))
        {
            err_s = "(" + i_s + ") _MENU_KIND != 'INPUT'";
            return false;
        }
        if ("X" == menu_security_s) //  通常実行プログラム起動禁止
        {
            err_s = "(" + i_s + ") _MENU_SECURITY = 'X'";
            return false;
        }
        return true;
    }

    // *********************************************************************************
    // 　OBJECT         　_COUNTER
    // ********************************************************************************* 
    public void common_counter()
    {
        // Adds _COUNTER and then edits element 0, so it expects common_a to be empty when called.
        // The counter gets lengths of 3 and type '+'.
        common_a.Add(new ic_data("_COUNTER", this));
        ((ic_data)common_a[0]).length0 = 3;
        ((ic_data)common_a[0]).length1 = 3;
        ((ic_data)common_a[0]).type1_s = "+";
    }
    // ********************************************************************************* 
    // 　OBJECT         　common_変数に代入
    // ********************************************************************************* 
    public ic_data common_set(string i_1_s, string i_2_s)
    {
        // Linear search by exact, case-sensitive name. The first match gets the new data and is
        // returned. With no match a new entry is appended and returned, so later lookups find the
        // name.
        int i;
        for (i = 0; common_a.Count > i; i++)
            if (i_1_s == ((ic_data)common_a[i]).name_s)
            {
                ((ic_data)common_a[i]).data_s = i_2_s;
                return (ic_data)common_a[i];
            }
        common_a.Add(new ic_data(i_1_s, i_2_s, string.Empty, this));  // H,0
        i = common_a.Count - 1;
        return (ic_data)common_a[i];
    }
    //==============================================
    //  name_value 分離
    //==============================================
    public bool name_value(ref string o_name_s, ref string o_value_s, string i_s)
    {
        // Splits at the first '=': the name is trimmed and upper-cased, and the value is trimmed.
        // ' abc = x=y ' gives 'ABC', 'x=y' and true. Text without '=' becomes the name, with an
        // empty value and false.
        int pos;
        if (-1 == (pos = i_s.IndexOf('=')))
        {
            o_name_s = i_s.Trim().ToUpper(); o_value_s = string.Empty;
            return false;
        }
        o_name_s = i_s.Substring(0, pos).Trim().ToUpper(); o_value_s = i_s.Substring(pos + 1).Trim();
        return true;
    }
    //========================================================
    //  OBJECT:  比較
    //========================================================
    public int compare(ref string o_s, string i_1_s, char i_type_c, int i_sw_great
        , int i_sw_equal, int i_sw_less, string i_2_s)
    {
        // Compares two values by type and reports whether the result is one of the enabled
        // relations. o_s gets '=', '<' or '>', and stays '?' when a conversion fails. The return
        // is 0 when the switch for that relation is 1, 1 when it is not, and 9 when a value does
        // not convert, with the reason in err_s.
        decimal d_1 = 0.0m, d_2 = 0.0m;
        double db_1 = 0.0, db_2 = 0.0;
        o_s = "?";
        // Types '+' and '-' compare as decimal, and with '+' a negative value counts as a failed
        // conversion. Empty strings convert to 0. Comparing '10' with '9' as '+' gives '>'.
        if (equal(i_type_c, '+', '-'))
        {
            if (0 != to_decimal(ref d_1, i_1_s, i_type_c, 1)) return 9;
            if (0 != to_decimal(ref d_2, i_2_s, i_type_c, 1)) return 9;
            if (d_1 == d_2) { o_s = "="; if (1 == i_sw_equal) return 0; return 1; }
            if (d_1 < d_2) { o_s = "<"; if (1 == i_sw_less) return 0; return 1; }
            o_s = ">"; if (1 == i_sw_great) return 0; return 1;
        }
        if ('F' == i_type_c)
        {
            if (0 != to_double(ref db_1, i_1_s, 1)) return 9;
            if (0 != to_double(ref db_2, i_2_s, 1)) return 9;
            if (db_1 == db_2) { o_s = "="; if (1 == i_sw_equal) return 0; return 1; }
            if (db_1 < db_2) { o_s = "<"; if (1 == i_sw_less) return 0; return 1; }
            o_s = ">"; if (1 == i_sw_great) return 0; return 1;
        }
        // Any other type compares as text after trailing blanks are removed, in ordinal code
        // order. So '10' is less than '9' here, and case matters.
        i_1_s = i_1_s.TrimEnd();   i_2_s = i_2_s.TrimEnd();
        if (i_1_s == i_2_s) { o_s = "="; if (1 == i_sw_equal) return 0; return 1; }
        if (0 > string.CompareOrdinal(i_1_s, i_2_s)) { o_s = "<"; if (1 == i_sw_less) return 0; return 1; }
        o_s = ">"; if (1 == i_sw_great) return 0; return 1;
    }
    //========================================================
    //  OBJECT:  CSV,TSV
    //========================================================
    public void csv_in(System.Collections.ArrayList i_a, string i_s, string i_kind_s)
    {
        // Splits one line into fields in i_a, which is cleared first. A kind ending in CSV (any
        // case) uses comma parsing; any other kind splits on tabs only and keeps every field as it
        // is.
        int i, j;
        int quo = 0;
        i_a.Clear();
        i_kind_s = i_kind_s.ToUpper();
        if (i_kind_s.EndsWith("CSV"))
        {
            j = i = 0;
            while (true)
            {
                // A comma ends a field only outside double quotes. quo flips on every '"', so
                // doubled quotes inside a quoted field flip it twice and leave it unchanged. Each
                // field is trimmed, loses one pair of enclosing quotes, and has '""' turned into
                // '"'.
                if ((i_s.Length <= i) || (',' == i_s[i] && 0 == quo))
                {
                    string w_s = i_s.Substring(j, i - j).Trim();
                    if (1 < w_s.Length && '"' == w_s[0] && '"' == w_s[w_s.Length - 1])
                        w_s = w_s.Substring(1, w_s.Length - 2);
                    w_s = w_s.Replace("\"\"", "\"");
                    i_a.Add(w_s);
                    if (i_s.Length <= i) break;
                    j = i + 1;
                    // A trailing comma yields a final empty field. 'a,"b,c",' gives 'a', 'b,c' and
                    // '', and an empty line gives one empty field.
                    if (i_s.Length <= j) { i_a.Add(string.Empty); break; }
                }
                else if ('"' == i_s[i])
                    quo = (1 == quo) ? 0 : 1;
                i++;
            }
        }
        else
            foreach (string w_s in i_s.Split('\t'))
                i_a.Add(w_s);
    }
    //========================================================
    //  OBJECT:  CSV,TSV出力
    //========================================================
    public string csv_out(ref string o_s, string i_s, string i_kind_s)
    {
        // Returns one field ready to write and sets o_s to the separator for the kind: ',' for CSV
        // kinds and a tab otherwise. Carriage returns and line feeds become '?' first, so the
        // record stays on one line.
        i_kind_s = i_kind_s.ToUpper();
        i_s = i_s.Replace('\r', '?').Replace('\n', '?');
        if (i_kind_s.EndsWith("CSV"))
        {
            o_s = ",";
            // A CSV field that contains a comma or a double quote is enclosed in quotes with inner
            // quotes doubled, so a"b becomes "a""b". Tab-separated fields are never quoted.
            if (-1 != i_s.IndexOfAny(",\"".ToCharArray()))
                return "\"" + i_s.Replace("\"", "\"\"") + "\"";
        }
        else o_s = "\t";
        return i_s;
    }
    //========================================================
    //  OBJECT:  日付の補正
    //========================================================
    public string date(string i_s)
    {
        // Forces a yyyyMMdd string into a valid date. Each of the first eight characters is copied
        // only where it is a digit. Other positions, and positions past the end, stay '0', so an
        // empty input becomes 00000101 after the month and day fixes.
        char[] ca = { '0', '0', '0', '0', '0', '0', '0', '0' };
        int j, i = 0;
        for (j = 0; 8 > j && i_s.Length > j; j++)
        {
          if ('0' > i_s[j] || '9' < i_s[j])  continue;
          ca[j] = i_s[j];
        }
        // Month fix: a tens digit above 1 becomes 1, a month above 12 becomes 12, and month 00
        // becomes 01.
        if ('1' < ca[4]) ca[4] = '1';
        if ('1'==ca[4])
        {
            if ('2' < ca[5]) ca[5] = '2';
        }
        else
           if ('0' == ca[5]) ca[5] = '1';
        // Day fix: a tens digit above 2 gives 29 in February and 3 in other months. Day 00 becomes
        // 01. A day from 31 upward becomes 30 in April, June, September and November and 31 in the
        // other months. '20231345' becomes '20231231'.
        if ('2' < ca[6])
            if ('0' == ca[4] && '2' == ca[5]) { ca[6] = '2'; ca[7] = '9'; }
            else ca[6] = '3';
        if ('0' == ca[6])
        {
            if ('0' == ca[7]) ca[7] = '1';
        }
        else if ('3' == ca[6])
            if ('0' < ca[7] )
                if (equal(ca[5],'4','6','9') || ('1'==ca[4] && '1'==ca[5]))
                    ca[7] = '0'; else ca[7] = '1';

        // February 29 is kept only in a Gregorian leap year (divisible by 400, or by 4 but not by
        // 100); otherwise it becomes 28.
        if ('0' == ca[4] && '2' == ca[5] && '2' == ca[6] && '9' == ca[7])
        {
            string w_s = new string(ca);
            i = System.Convert.ToInt32(w_s.Substring(0, 4));
            if (!(0 == i % 400 || (0 != i % 100 && 0 == i % 4))) ca[7] = '8';
        }
        return new string(ca);
    }
    //========================================================
    //  OBJECT:  カレント日付、時刻
    //========================================================
    public string datetime(DateTime i_o, int i_i)
    {
        // Formats as yyyyMMddHHmmssfff when i_i is 0, or as yyyy-MM-dd HH:mm:ss.fff otherwise.
        // When the time is exactly midnight with zero milliseconds only the date is returned, so
        // the result is then 8 or 10 characters long.
        string w_date_s = string.Empty;    string w_time_s = string.Empty;   string wt_s = string.Empty; string wd_s = string.Empty ;
        if (0 != i_i) { w_date_s = "-"; wt_s = ":"; w_time_s = " "; wd_s = "."; }
        return i_o.Year.ToString("d4") + w_date_s + i_o.Month.ToString("d2") + w_date_s + i_o.Day.ToString("d2")
            + ((0 == i_o.Hour && 0 == i_o.Minute && 0 == i_o.Second && 0 == i_o.Millisecond) ? string.Empty :
            w_time_s + i_o.Hour.ToString("d2") + wt_s + i_o.Minute.ToString("d2") + wt_s + i_o.Second.ToString("d2") + wd_s + i_o.Millisecond.ToString("d3"));
    }
    //========================================================
    //  OBJECT:  日付,時刻の表示
    // i_sw 0 nothing 1 input(-./:) 2 sql(nothing) )
    //========================================================
    public string datetime_edit(string i_s, int i_sw)
    {
        // Rebuilds a digit string yyyyMMdd[HHmm[ss[fff]]] for display or SQL. i_sw 0 adds no
        // separators, 1 uses date_sep_s with ' ', ':' and '.', and 2 uses '-' and always puts the
        // year first. Otherwise date_ymd_s 'Y' gives year-month-day, 'M' gives month-day-year, and
        // any other value gives day-month-year.
        string w_s = string.Empty;
        string date_w_s = string.Empty;    string w_s2 = string.Empty;   string t1_s = string.Empty; string t2_s = string.Empty;
        if (0 != i_sw) { date_w_s = (1 == i_sw) ? date_sep_s : "-"; w_s2 = " "; t1_s = ":"; t2_s = "."; }

        // Strings shorter than eight characters come back untouched.
        if (i_s.Length < 8) return i_s;
        if ("Y" == date_ymd_s || 2 == i_sw) w_s = string.Empty + i_s[0] + i_s[1] + i_s[2] + i_s[3] + date_w_s + i_s[4] + i_s[5] + date_w_s + i_s[6] + i_s[7];
        else if ("M" == date_ymd_s) w_s = string.Empty + i_s[4] + i_s[5] + date_w_s + i_s[6] + i_s[7] + date_w_s + i_s[0] + i_s[1] + i_s[2] + i_s[3];
        else w_s = string.Empty + i_s[6] + i_s[7] + date_w_s + i_s[4] + i_s[5] + date_w_s + i_s[0] + i_s[1] + i_s[2] + i_s[3];
        // Time parts are added only when there are enough digits: 12 or more adds HH:mm, 14 or
        // more adds the seconds, and 17 or more adds the milliseconds. With i_sw 2,
        // 'yyyyMMddHHmmssfff' becomes 'yyyy-MM-dd HH:mm:ss.fff'.
        if (11 < i_s.Length) w_s += (w_s2 + i_s[8] + i_s[9] + t1_s + i_s[10] + i_s[11]);
        if (13 < i_s.Length) w_s += (t1_s + i_s[12] + i_s[13]);
        if (16 < i_s.Length) w_s += (t2_s + i_s[14] + i_s[15] + i_s[16]);
        return w_s;
    }
    //========================================================
    //  OBJECT:  .. CHECK
    //========================================================
    public int dot_dot_check(string i_s)
    {
        // Returns 5 with err_s set when the text contains '../' or '..\', and 0 otherwise;
        // process() runs it on both the program and the arguments.
        if (-1 != i_s.IndexOf("..\\") || -1 != i_s.IndexOf("../"))
        {
            err_s = "(..) found";
            return 5;
        }
        return 0;
    }
    //========================================================
    //  OBJECT:  ドットより後ろの分割
    //========================================================
    public string dot_string(string i_s)
    {
        // Returns the trimmed text after the last '.'. With no dot, LastIndexOf gives -1, so the
        // substring starts at 0 and the whole trimmed text comes back.
        return i_s.Substring(i_s.LastIndexOf('.') + 1).Trim();
    }
    //========================================================
    //  OBJECT:  draw文字列の文字数 (SURROGATEは2とする)
    //========================================================
    public int draw_string_len(string i_s, int i_i)
    {
        // Returns how many UTF-16 units make up the character at i_i: 2 for a surrogate, otherwise
        // 1 plus every nonspacing mark that follows it. The index must lie inside the string.
        if (SURROGATE == kind_code(i_s[i_i])) return 2;
        int w_count = 1;
        while (true)
        {
            if (i_i + w_count < i_s.Length && UNION == kind_code(i_s[i_i + w_count])) w_count++; else break;
        }
        return w_count;
    }

    //========================================================
    //  OBJECT:  表示
    //========================================================
    public void text_renderer(Graphics i_g, string i_s, Font i_f, Color i_color, float i_x, float i_y, float i_xx, float i_yy)
    {
        // Draws through TextRenderer with the float position and size cut to int. NoPrefix stops
        // '&' from being treated as a mnemonic marker.
        TextRenderer.DrawText(i_g, i_s, i_f, new System.Drawing.Rectangle((int)i_x, (int)i_y, (int)i_xx, (int)i_yy),  i_color, TextFormatFlags.NoPrefix);
    }

    //========================================================
    //  OBJECT:  SQL文の編集
    //　文中の?と?の間(例:A.ZZZZ_NO=?MAIN.NO?)を変数として置き換えて、文字列にする。
    //  変数が見つからなかったら、err 1を返却する。
    //========================================================
    public int edit(ref string o_s, string i_s)
    {
        // Builds SQL text by replacing each ?name? with the value program_o.set_data gives for
        // that name. rc becomes 1 at the first problem and err_s keeps only the first message. The
        // scan still continues, so o_s stays complete.
        int rc = 0, j = 0, i;
        int quo = 0;
        string w_s = string.Empty;
        string w_s_1 = string.Empty;
        string w_s_2 = string.Empty;
        o_s = string.Empty;
        char w_c = ' ';
        // quo tracks whether the scan is inside a single-quoted SQL literal. Values placed inside
        // a literal go through sql_string, so their quotes are doubled.
        for(i = 0; i_s.Length > i; i++)
          if ('\'' == i_s[i])
            if (0 == quo) quo = 1; else quo = 0;
          else if ('?' == i_s[i])
          {
              o_s += i_s.Substring(j, i - j); j = i;
              // An unmatched '?' ends the scan. The text from that '?' onward is copied unchanged
              // after the loop.
              if (-1 == (i = i_s.IndexOf('?', j + 1)))
              {
                  if (string.Empty == w_s_1) w_s_1 = "? not Even";
                  rc = 1; break;
              }
              else
              {
                  w_s = i_s.Substring(j + 1, i - j - 1);

                  // An empty name (??) or a name that set_data cannot resolve copies the ?name?
                  // text through unchanged and records the error.
                  if (string.Empty == w_s || 0 != program_o.set_data(ref w_s_2, ref w_c, w_s))
                  {
                      if (string.Empty == w_s_1) if (string.Empty == w_s) w_s_1 = "data name is space";  else w_s_1 = err_s;
                      rc = 1; o_s += i_s.Substring(j, i - j + 1);
                  }
                  else
                  {
                      // An empty value of type '+' or '-' becomes 0. An empty value written as
                      // '?x?' between two quotes becomes one blank, so the SQL gets ' ' rather
                      // than ''. When set_data returns 12 for MAIN.NO with type '+',
                      // 'A.ZZZZ_NO=?MAIN.NO?' becomes 'A.ZZZZ_NO=12'.
                      if (string.Empty == w_s_2 && equal(w_c ,'+','-')) w_s_2 = "0";
                      if (string.Empty == w_s_2 && 0 < o_s.Length && '\'' == o_s[o_s.Length - 1])
                          if (i + 1 < i_s.Length && '\'' == i_s[i + 1]) w_s_2 = " ";
                      o_s +=  (1 == quo) ? sql_string(w_s_2) : w_s_2;
                  }

                  // Scanning resumes after the closing '?'. Because i jumps over the name, quote
                  // characters inside it never change quo.
                  j = i + 1;
                  if (j >= i_s.Length) break;
              }
          }
        if (j < i_s.Length) o_s += i_s.Substring(j);
        if (1 == rc) err_s = w_s_1;
        return rc;
    }
    //==========================================
    //  I: REF:  CHECK前部一致
    //==========================================
    public int equal_left(string i_1_s, string i_2_s)
    {
        int i = 0;
        return equal_left(ref i, i_1_s, i_2_s);
    }
    /// <summary>
    /// Case-insensitive prefix test that first skips blanks and control characters from io_index.
    /// On a match it returns 0 and moves io_index just past the prefix; otherwise it returns 1 and
    /// leaves io_index alone. With '  SET X' from 0 and 'set', io_index becomes 5.
    /// </summary>
    public int equal_left(ref int io_index, string i_1_s, string i_2_s)
    {
        int i = io_index;
        while (true)
        {
            if (i_2_s.Length <= i) return 1;
            if (' ' < i_2_s[i]) break;
            i++;
        }
        string w_s = i_2_s.Substring(i).ToUpper();
        if (false == w_s.StartsWith(i_1_s.ToUpper())) return 1;
        io_index = i + i_1_s.Length;
        return 0;
    }
    //  I: REF:  固定項目読み込み
    //==============================================
    public int init_fix()
    {
        // Loads fix_a through sql_o.select_etc with the '@' key and turns any nonzero result into
        // 1; init_sw does the same for sw_a with '%'.
        if (0 != sql_o.select_etc(fix_a, "@")) return 1;
        return 0;
    }

    // ********************************************************************************* 
    // 　OBJECT         　名前で検索してdataを代入、無ければ追加
    // ********************************************************************************* 
    public int set_name_data(System.Collections.ArrayList i_a, string i_name_s, string i_data_s)
    {
        // Returns 1 only when the name exists and already holds exactly this value. A changed
        // value or a newly appended entry returns 0, so callers can tell whether anything changed.
        // The ic_data made here only serves as the ref argument.
        ic_data w_o = new ic_data();
        if (0 == get_name(ref w_o, i_a, i_name_s))
        {
            if (i_data_s == w_o.data_s) return 1; 
            w_o.data_s = i_data_s; return 0;
        }
        i_a.Add(new ic_data(i_name_s, i_data_s, string.Empty, this));
        return 0;
    }
    /// <summary>
    /// Same as get_name, but a missing name gets an empty entry appended, so the call returns 0
    /// with a usable object.
    /// </summary>
    public int get_name_add(ref ic_data o_data_o, System.Collections.ArrayList i_a, string i_name_s)
    {
        int i = 0;
        return get_name(ref i, ref o_data_o, i_a, i_name_s, 1);
    }
    public int get_name_add(ref int o_i, ref ic_data o_data_o
        , System.Collections.ArrayList i_a, string i_name_s)
    {
        return get_name(ref o_i, ref o_data_o, i_a, i_name_s, 1);
    }
    // ********************************************************************************* 
    // 　OBJECT         　名前で検索
    //    O: TITLE:   o_data_o作成
    // ********************************************************************************* 
    public int get_name(ref ic_data o_data_o, System.Collections.ArrayList i_a, string i_name_s)
    {
        int i = 0;
        return get_name(ref i, ref o_data_o, i_a, i_name_s, 0);
    }
    // ********************************************************************************* 
    // 　OBJECT         　名前で検索
    //    O: TITLE:   o_data_o作成
    // ********************************************************************************* 
    public int get_name(ref int o_i, ref ic_data o_data_o, System.Collections.ArrayList i_a
        , string i_name_s)
    {
        return get_name(ref o_i, ref o_data_o, i_a, i_name_s, 0);
    }
    // ********************************************************************************* 
    // 　OBJECT         　名前で検索 i_sw=1なら無いとき追加
    //    O: TITLE:   o_data_o作成
    // ********************************************************************************* 
    private int get_name(ref int o_i, ref ic_data o_data_o
        , System.Collections.ArrayList i_a, string i_name_s, int i_sw)
    {
        // Searches from o_i onward, so a caller can resume after an earlier hit. When found, o_i
        // is left on the match and 0 is returned. When not found with i_sw 1, the loop has left
        // o_i equal to the old count, which is the index of the appended entry. Otherwise o_data_o
        // becomes null, o_i becomes -1 and 1 is returned.
        while (i_a.Count > o_i)
        {
            if (i_name_s == ((ic_data)i_a[o_i]).name_s)
            {
                o_data_o = (ic_data)i_a[o_i]; return 0;
            }
            o_i = o_i + 1;
        }
        if (1 == i_sw)
        {
            i_a.Add(o_data_o = new ic_data(i_name_s, string.Empty, string.Empty, this));
            return 0;
        }
        o_data_o = null; o_i = -1;
        return 1;
    }

    //  I: REF:  スイッチ読み込み
    //==============================================
    public int init_sw()
    {
        if (0 != sql_o.select_etc(sw_a, "%")) return 1;
        return 0;
    }
    //=============================================================================
    //    I: REF:  指定文字存在
    //=============================================================================
    public int find_char(char i_c, string i_s)
    {
        // Returns 0 when the character occurs and 1 when it does not, following the class's
        // 0-means-success habit.
        if (-1 == i_s.IndexOf(i_c)) return 1;
        return 0;
    }
    //=============================================================================
    //  OBJECT:  s文字列から検索（括弧、クオーテーションの外）
    //    O: TITLE: 発見位置、無ければ-1
    //=============================================================================
    public int find_string(ref int o_i, string i_s, string i_find_s)
    {

        // Finds i_find_s from o_i, skipping text inside single quotes and inside parentheses. j is
        // the parenthesis depth, updated by the current character before the test. Blanks and
        // control characters in the pattern match any such character in the text. On a match it
        // returns, and leaves in o_i, the index of the first non-blank after the match; it returns
        // -1 when nothing follows or nothing matches.
        int i, j = 0, quo = 0;
        while (i_s.Length > o_i)
        {
            if ('\'' == i_s[o_i])
            {
                if (1 == quo) quo = 0; else quo = 1;
            }
            if (0 == quo)
            {
                if ('(' == i_s[o_i]) j++;
                if (')' == i_s[o_i]) j--;
                if (0 == j)
                {
                    for (i = 0; i_find_s.Length > i; i++)
                    {
                        if (i + o_i >= i_s.Length) break;
                        // Searching 'A=(SELECT X FROM T) FROM U' for 'FROM' passes over the one
                        // inside the parentheses and returns 25, the index of 'U'.
                        if (i_find_s[i] != i_s[i + o_i]) if (' ' < i_find_s[i] || ' ' < i_s[i + o_i]) break;
                    }
                    if (i_find_s.Length <= i)
                    {
                        o_i += i;
                        while (i_s.Length > o_i)
                        {
                            if (' ' < i_s[o_i]) break;
                            o_i++;
                        }
                        break;
                    }
                }
            }
            o_i = o_i + 1;
        }
        if (i_s.Length > o_i) return o_i;
        return -1;
    }
    //===============================================
    //  EXCEL列の長さ
    //===============================================
    public int form_length(char i_c)
    {
        // Column width of one character on a fixed grid. Kind codes below KANA are returned as
        // they are, so UNION counts 0 and HALF 1; KANA is 1, and FULL and SURROGATE are 2.
        int w_kind = kind_code(i_c);
        if (KANA > w_kind) return w_kind;
        if (KANA == w_kind) return 1;
        return 2;
    }
    // ********************************************************************************* 
    // 　OBJECT         　EXCEL列の長さ（SURROGATEなら位置を進める）
    // ********************************************************************************* 
    public int form_length(ref int i_i, char i_c)
    {
        // Either half of a surrogate pair moves i_i on by one, so the caller's loop, which
        // increments afterward, skips the second half and counts the pair once, with width 2.
        if (char.IsSurrogate(i_c)) i_i += 1;
        return form_length(i_c);
    }
    //========================================================
    //  OBJECT:
    //  I: REF:  EXCEL長さ
    //========================================================
    public int form_length(string i_s)
    {
        return form_length(i_s, i_s.Length);
    }
    public int form_length(string i_s, int i_i)
    {
        // Sums the widths over the first i_i UTF-16 units; for 'Aあ' the result is 3.
        int all = 0, ret = 0;
        for (; i_i > all && i_s.Length > all; all++)
            ret += form_length(ref all, i_s[all]);
        return ret;
    }
    //=====================================================
    //  EXCEL長さの位置から実文字位置
    //========================================================
    public int form_position(string i_s, int i_i)
    {
        // Converts a column width into a string index: the index just after the character that
        // makes the running width reach or pass i_i.
        int len=0;
        return (form_position_sub(ref len, i_s, i_i));
    }
   //========================================================
   //  OBJECT:
   //  I: REF:  form_positionの実体

    public int form_position_sub(ref int o_length, string i_s, int i_i)
    {
        int i;
        // Each step adds one character's width. A surrogate pair advances two units, and any other
        // character advances one plus its following combining marks. For 'あいう' and i_i 3 the loop
        // stops after 'い' with index 2 and o_length 4.
        for (o_length = i = 0; i_s.Length > i && i_i > o_length; )
        {
            int begin = i;
            o_length += form_length(ref i, i_s[i]);
            if (i == begin)
            {
                i++;
                for (; ; )
                {
                    if (i < i_s.Length && UNION == kind_code(i_s[i])) 
                        i++;
                    else break;
                }
            }
            else i++;
        }
        return i;
    }
    //========================================================
    public int form_position_code(string i_s, int i_i)
    {
        int i=0;
        // Returns 1 when the width position falls inside a two-column character (the width reached
        // is not exactly i_i) and more characters follow; otherwise 0. In the 'あいう' case, i_i 3
        // gives 1 and i_i 4 gives 0.
        int j = form_position_sub(ref i, i_s, i_i);
        if (i == i_i || i_s.Length == j) return 0;
        return 1;
    }
    //=======================
    //  OBJECT:  プログラム読み込み
    //=======================

    public int read_program()
    {
        // Rebuilds program_name_a and program_a from scratch. With program_c 'M', the menu script
        // <path>BIN/<IV_S>_MENU.TXT goes to sc_o.program and inp_out_s becomes OUT. Otherwise
        // job_program builds sql_program_s and sql_dbo_zzzz runs it into program_a. An empty
        // program_a counts as an error.
        program_name_a.Clear(); program_a.Clear();
        if ('M' == program_c)
        {
            inp_out_s = "OUT";
            if (0 != sc_o.program(sc_o.path_s + "BIN" + DIR_S + IV_S + "_MENU.TXT")) return 1;
        }
        else
        {
            if (0 != job_program()) return 1;
            if (0 != sql_o.sql_dbo_zzzz(program_a, sql_program_s)) return 1;
        }
        
        if (0 == program_a.Count) { err_s = "PROGRAM IS NULL"; return 1; }
        return 0;
    }

    public int job_program()
    {
        // Looks up the menu row for job_s in the current language, then builds the UNION query
        // that read_program runs.
        sql_program_s = string.Empty;
        string wt_s = string.Empty;
        // job_s supplies the four key columns in 4+2+2+2 order. When test_s is 'REAL' only rows
        // with a blank ZZZZ_TEST match; in any other mode the test flag is not filtered. Cancelled
        // rows are always left out.
        sql_s = "SELECT ZZZZ_COPY1,ZZZZ_COPY2,ZZZZ_COPY3,ZZZZ_COPY4,ZZZZ_COPY5,"
             + "ZZZZ_PERMISSION,ZZZZ_SECURITY,ZZZZ_PROGRAM_KIND,ZZZZ_MENU "
             + "FROM " + sql_o.m_real_dbo_zzzz() + "_I_MENU_TABLE "
             + "WHERE ZZZZ_LANG='" + space(sql_string(lang_s)) + "' "
             + "AND ZZZZ_MENU0='" + sql_string(job_s.Substring(0, 4)) + "' "
             + "AND ZZZZ_MENU1='" + sql_string(job_s.Substring(4, 2)) + "' "
             + "AND ZZZZ_MENU2='" + sql_string(job_s.Substring(6, 2)) + "' "
             + "AND ZZZZ_MENU3='" + sql_string(job_s.Substring(8, 2)) + "'"
             + ((!equal(test_s, "REAL")) ? string.Empty : " AND ZZZZ_TEST=' '")
             + " AND Z_CANCEL IS NULL";
        if (0 != sql_o.sql_dbo_zzzz(sql_s)) return 1;
        // A db_record_cnt of 0 means no menu row. The values are then read from sql_o.sql_a in
        // SELECT order: five copy names, then permission, security, kind and name.
        if (0 == db_record_cnt) { err_s = "MENU NOT USE(" + job_s + ")"; return 1; }

        program_name_a.Add(job_s);
        int j;
        // program_name_a ends up with six entries: job_s first, then the five trimmed copy names.
        for (j = 0; 5 > j; j++) program_name_a.Add(((string)sql_o.sql_a[j]).Trim());
        
        program_o.job_permission_default_s
            = menu_permission_s = (string)sql_o.sql_a[5];
        menu_security_s = (string)sql_o.sql_a[6];
        menu_kind_s = (string)sql_o.sql_a[7];
        // Only the INPUT kind gives INP; every other kind gives OUT.
        inp_out_s = ("INPUT" == menu_kind_s) ? "INP" : "OUT";
        job_name_s = (string)sql_o.sql_a[8];
        // Each non-empty job name gets one SELECT, tagged with its position 0 to 5 as a literal,
        // and the SELECTs are joined by UNION. ORDER BY 1,2 sorts by that tag and then by
        // ZZZZ_SEQ, so the lines of job_s come first, then those of COPY1, and so on. With job_s
        // and COPY2 set, the tags are '0' and '2'.
        for (int i = 0; 6 > i; i++)
            if (string.Empty != (string)program_name_a[i])
            {
                sql_program_s += string.Empty + wt_s + "SELECT '" + i + "',ZZZZ_SEQ,ZZZZ_PROGRAM FROM "
                    + sql_o.m_real_dbo_zzzz() + "_I_PROGRAM_TABLE WHERE ZZZZ_JOB='" + sql_string((string)program_name_a[i])
                    + "' AND Z_CANCEL IS NULL";
                wt_s = " UNION ";
            }
        sql_program_s += " ORDER BY 1,2";
        return 0;
    }

    //=============================================================================
    //  OBJECT:  LANGファイル⇒lang_a,, lang_name_a
    // LANG ファイル読み込み
    //=============================================================================
    public int lang(string i_path_s)
    {
        // Loads <path>BIN/I5LANG<lang_s>.TXT into the parallel lists lang_name_a and lang_a. Lines
        // without '=' are skipped, and each value keeps everything after the first '='. The lists
        // are appended to rather than cleared, and IndexOf finds the first occurrence of a key.
        ic_read read_o = new ic_read(this);
        int rc, i;
        //  prefix suffix
        string obj_s = i_path_s + "BIN" + DIR_S + "I5LANG" + lang_s + ".TXT";
        string c1_s = "Tool lang file not found(";    string c2_s = "=) ";
        if (0 != read_o.open(obj_s, string.Empty)) return 1;
        while (0 == (rc = read_o.read()))
            if (-1 != (i = read_o.data_s.IndexOf('=')))
            {
                lang_name_a.Add(read_o.data_s.Substring(0, i));
                lang_a.Add(read_o.data_s.Substring(i + 1));
            }
        read_o.close();
        // The read loop must end with code 1 from read_o.read(); ending with any other nonzero
        // code is a failure.
        if (1 != rc) return 1;
        // FONT holds 'name' or 'name,size'. A size that does not convert keeps the previous
        // font_org_i, and the font object is rebuilt in both cases.
        if (-1 != (i = lang_name_a.IndexOf("FONT", 0)))
        {
            string[] sw;  sw = ((string)lang_a[i]).Split(',');
            if (0 < sw.Length) font_org_s = sw[0];
            if (1 < sw.Length)
                try
                {
                    font_org_i = System.Convert.ToInt32(sw[1]);
                }
                catch (System.Exception) {}
            font_o = new System.Drawing.Font(font_org_s, font_org_i);   //  lang_file
            font_s = font_org_s;
        }
        // Each required key is looked up and its index stored in a txt_* field. The first missing
        // key stops the load with the file name in err_s and leaves the later indices unset.
        if (-1 == (txt_start_0 = lang_name_a.IndexOf("START_0", 0)))
        { err_s = c1_s + "SATRT_0" + c2_s + obj_s; return 1; }
        if (-1 == (txt_start_1 = lang_name_a.IndexOf("START_1", 0)))
        { err_s = c1_s + "SATRT_1" + c2_s + obj_s; return 1; }
        if (-1 == (txt_start_2 = lang_name_a.IndexOf("START_2", 0)))
        { err_s = c1_s + "SATRT_2" + c2_s + obj_s; return 1; }
        if (-1 == (txt_start_3 = lang_name_a.IndexOf("START_3", 0)))
        { err_s = c1_s + "SATRT_3" + c2_s + obj_s; return 1; }
        if (-1 == (txt_xx_1 = lang_name_a.IndexOf("XX_1", 0)))
        { err_s = c1_s + "XX_1" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ok_0 = lang_name_a.IndexOf("OK_0", 0)))
        { err_s = c1_s + "OK_0" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ok_1 = lang_name_a.IndexOf("OK_1", 0)))
        { err_s = c1_s + "OK_1" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ok_2 = lang_name_a.IndexOf("OK_2", 0)))
        { err_s = c1_s + "OK_2" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ok_3 = lang_name_a.IndexOf("OK_3", 0)))
        { err_s = c1_s + "OK_3" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_1 = lang_name_a.IndexOf("NG_1", 0)))
        { err_s = c1_s + "NG_1" + c2_s + obj_s; return 1; }
        if (-1 == (txt_xx_none = lang_name_a.IndexOf("XX_NONE", 0)))
        { err_s = c1_s + "XX_NONE" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_none = lang_name_a.IndexOf("NG_NONE", 0)))
        { err_s = c1_s + "NG_NONE" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_same = lang_name_a.IndexOf("NG_SAME", 0)))
        { err_s = c1_s + "NG_SAME" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_xxxx = lang_name_a.IndexOf("NG_XXXX", 0)))
        { err_s = c1_s + "NG_XXXX" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_find = lang_name_a.IndexOf("NG_FIND", 0)))
        { err_s = c1_s + "NG_FIND" + c2_s + obj_s; return 1; }
        if (-1 == (txt_ng_data = lang_name_a.IndexOf("NG_DATA", 0)))
        { err_s = c1_s + "NG_DATA" + c2_s + obj_s; return 1; }
        if (-1 == (txt_run = lang_name_a.IndexOf("RUN", 0)))
        { err_s = c1_s + "RUN" + c2_s + obj_s; return 1; }
        if (-1 == (txt_person = lang_name_a.IndexOf("PERSON", 0)))
        { err_s = c1_s + "PERSON" + c2_s + obj_s; return 1; }
        // The login inputs are placed after their labels. The person input starts at the PERSON
        // text width plus 5, and the password input at both label widths plus 15. With widths 6
        // and 8 the columns are 11 and 29.
        txt_person_cnt 
            = (0 >  txt_person) ? 0 :  form_length((string)lang_a[txt_person]);
        ((ic_data)security_a[0]).column = txt_person_cnt + 5;
        if (-1 == (txt_password = lang_name_a.IndexOf("PASSWORD", 0)))
        { err_s = c1_s + "PASSWORD" + c2_s + obj_s; return 1; }
        txt_password_cnt 
            = (0 >  txt_password) ? 0 :  form_length((string)lang_a[txt_password]);
        ((ic_data)security_a[1]).column = txt_person_cnt + txt_password_cnt + 15;
        if (-1 == (txt_not_found = lang_name_a.IndexOf("NOT_FOUND", 0)))
        { err_s = c1_s + "NOT_FOUND" + c2_s + obj_s; return 1; }

        return 0;
    }

    //   langをfindしてdataを返す
    public string lang_find(string i_s)
    {
        int i;
        // Values of keys that start with MSG_ lose their first character; other values come back
        // whole, and an unknown key gives an empty string.
        if (-1 != (i = lang_name_a.IndexOf(i_s, 0)))
        {
            if (i_s.StartsWith("MSG_"))
                return ((string)lang_a[i]).Substring(1);

            return (string)lang_a[i];
        }
        return string.Empty;

    }
    //========================================================
    //  OBJECT:  hex
    //========================================================
    public int hex(char i_c)
    {
        // Returns the value of one hex digit in either case, or -1 for any other character.
        if ('0' <= i_c && '9' >= i_c) return System.Convert.ToInt32(i_c.ToString());
        switch (char.ToUpper(i_c))
        {
            case 'A': return 10;
            case 'B': return 11;
            case 'C': return 12;
            case 'D': return 13;
            case 'E': return 14;
            case 'F': return 15;
            default: return -1;
        }
    }


    /// <summary>
    /// log_file_s is fixed by the first log_file call; log_add_s is the open mode passed to
    /// ic_write.
    /// </summary>
    private string log_file_s=string.Empty;
    private string log_add_s = "OT";

    public void log_file(int i_err,string i_msg_s, string i_file_s)
    {
        // After the first call, the file name passed in is ignored and the mode is ADD, but an
        // i_err of 0 always sets the mode to OT for that write. Lines go under <server
        // share>/MESSAGE and start with '? ' when i_err is 9, or with two blanks otherwise,
        // followed by the time stamp.
        if (string.Empty == log_file_s) log_file_s = i_file_s;
        else log_add_s = "ADD";
        if (0 == i_err) log_add_s = "OT";
        ic_write write_o = new ic_write(this);
        if(0== (rc = write_o.open(server_share_path()+DIR_S+"MESSAGE"+DIR_S+log_file_s, log_add_s, "UTF-8")))
        {
            write_o.write(((9 == i_err) ? "? " : "  ") + datetime(DateTime.Now,1) + " "+i_msg_s);
        write_o.close();
        }
    }
    //==================================================
    //  I: REF:   errorテーブルにerr書き出し
    //==================================================
    public int error_log(string i_msg_s)
    {   trace(0, i_msg_s.Replace('\r', ' ').Replace('\n', ' '));
        // The message always goes to the trace with line breaks flattened, but the database insert
        // happens only in REAL mode; in any other mode the method returns 0.
        if (!equal(test_s,"REAL")) return 0;
        int i;
        int j = 0;
        //  49998桁を超える分は切り捨てる
        for (i = 0; i_msg_s.Length > i; i++)
        {    if (49998 < (j + form_length(i_msg_s[i]))) break;                j += form_length(ref i,i_msg_s[i]);            }
        // The loop before this stops at the first character that would push the total width past
        // 49998 columns. It counts two columns for wide characters and steps over surrogate pairs,
        // so the stored message is cut on a character boundary. The row gets the audit ADD columns
        // plus job, computer and message.
        rc = sql_o.sql_dbo_zzzz("INSERT INTO " + sql_o.m_real_dbo_zzzz() + "_I_ERROR_TABLE("
            + z_insert_name() + ",ZZZZ_JOB,ZZZZ_COMPUTER,ZZZZ_ERROR) "
            + "VALUES("
            + z_insert_value() + "," + sql_char(job_s) + "," + sql_char(computer_s) + "," + sql_char(i_msg_s.Substring(0, i)) + ")");
        return rc;
    }
    //==========================================
    //  digit11  モジュラス11チェックデジット
    //==========================================
    public string digit11(string i_s)
    {
        // Modulus 11 check digit. Weights run 2, 3, 4, 5, 6, 7 from the rightmost character
        // leftward and then repeat; j starts at the weight of the leftmost character. Each
        // character is reduced to its low four bits, and the values 10 to 15 are lowered by 8
        // through the 0x37 mask.
        char c1;
        int i, num;
        int j = (i_s.Length - 1) % 6 + 2;
        for (i = 0, num = 0; num < i_s.Length; num++)
        {
            if (1 == j) j = 7;
            c1 = (char)((i_s[num] & 0xf) | 0x30);
            if ('9' < c1) c1 = (char)(c1 & 0x37);
            i += (j * System.Convert.ToInt32(c1.ToString()));
            j--;
        }
        // Remainders 0 and 1 both give '0'; otherwise the digit is 11 minus the remainder. '123'
        // weighs to 4*1+3*2+2*3=16, remainder 5, which gives '6'.
        i %= 11;
        if (0 == i || 1 == i) return "0";
        return System.Convert.ToString(11 - i);
    }
    //==========================================
    // ＣＨＡＲ　次文字代入
    //==========================================
    public string next(string i_s)
    {
        // Advances only the first character, wrapping 9 to 0, z to a and Z to A. Other characters
        // come back unchanged, and the rest of the string is dropped, so '9x' gives '0'.
        if (0 == i_s.Length) return string.Empty;
        if ('9' == i_s[0]) return "0";
        if ('z' == i_s[0]) return "a";
        if ('Z' == i_s[0]) return "A";
        if (('0' <= i_s[0] && '9' > i_s[0]) ||
            ('a' <= i_s[0] && 'z' > i_s[0]) || ('A' <= i_s[0] && 'Z' > i_s[0]))
        {
            return string.Empty + (char)(i_s[0] + 1);
        }
        return string.Empty + i_s[0];
    }
    //==========================================
    // OPTION
    //==========================================
    public int option(string i_1_s, string i_2_s)
    {
        string[] sw;
        ic_read read_o = new ic_read(this);

        // exe_option_s is set before the file is read, so it changes even when loading fails.
        exe_option_s = exe_param_s + " " + i_2_s;

        if (0 != read_o.open(i_1_s + i_2_s, string.Empty)) return 1;
        if (0 != read_o.read()) { read_o.close(); return 1; }
        read_o.close();
        // The first line must split on tabs into exactly 11 fields. system_s is assigned before
        // set_db_soft, which hands it to db_o.set. The result is 0 only when
        // ic_password.pwd32check accepts the eleventh field; every other path ends with err_s
        // naming the file.
        sw = read_o.data_s.Split('\t');
        if (11 == sw.Length)
        {
            lang_system_s = sw[0];
            server_name_s = sw[1];
            system_s = sw[2];
            set_db_soft(sw[3]);
            setup_s = sw[4];
            instance_s = sw[5];
            system_name_s = sw[6];
            password_real_s = sw[7];
            password_test_s = sw[8];
            password_link_s = sw[9];
            if (0 == ic_password.pwd32check(sw[10], this)) return 0;
        }
        err_s = i_1_s + i_2_s + " NG";
        return 1;
    }



    //==========================================
    //  ジャン
    //==========================================
    public string jan(string i_s)
    {
        // JAN/EAN style check digit. Weights alternate 3 and 1 so that the rightmost character
        // gets 3, which is why odd lengths start at 3 and even lengths at 1. Non-digits count as
        // 0. '12' gives 1*1+2*3=7, then 10-7=3, and a sum ending in 0 gives 0.
        int length = i_s.Length;
        if (1 > length) return string.Empty;
        int sum = 0;
        length %= 2;
        if (1 == length) length = 3; else length = 1;
        int a;
        foreach (char s in i_s)
        {
            if ('0' > s || '9' < s)
                a = 0;
            else a = s - '0';
            sum += a * length;
            if (3 == length) length = 1; else length = 3;
        }
        sum %= 10;
        sum = 10 - sum;
        if (10 == sum) sum = 0;
        return System.Convert.ToString(sum);
    }
    //==========================================
    // 　OBJECT         　EXCEL文字の書式
    // code = kind_code(i_s)
    // code <3 form_length(code), code=3 (format 1), otherwise 2
    //==========================================
    public int kind_code(char i_c)
    {
        // Order matters here. Every code up to 255 is HALF, including combining marks in that
        // range. Above 255, nonspacing marks are UNION (0), U+FF61 to U+FF9F (the half-width forms
        // block) is KANA, either surrogate half is SURROGATE, and anything else is FULL.
        if (255 >= i_c) return HALF;
        if (System.Globalization.UnicodeCategory.NonSpacingMark==
            char.GetUnicodeCategory(i_c) ) return UNION;
        if (i_c >= 0xff61 && i_c <= 0xff9f) return KANA;
        if(char.IsSurrogate(i_c)) return SURROGATE;
        return FULL;
    }
    //==========================================
    // I5
    //==========================================
    public int process_i(string i_1_s, string i_2_s, string i_test_s)
    {
        // Starts this same executable again without waiting, passing the language, exe_option_s,
        // the script i_1_s, the test flag and i_2_s. When sw_security is not SECURITY_OFF it also
        // passes person, permission and name escaped by arg_set, the admin level, and a
        // ZZZZ_ARG_PASS value. ic_password.pwd15 builds that value from permission, level, setup,
        // computer, system, person, pass_date_s, the current HHmmss and the script name.
        return process(exe_name_s, lang_s + " " + exe_option_s + " " + i_1_s
            + " " + i_test_s
            + " " + (((SECURITY_OFF != sw_security)) ? "\"ZZZZ_ARG_PERSON=" + arg_set(person_s)
            + "\" \"ZZZZ_ARG_PERMISSION=" + arg_set(permission_s)
            + "\" \"ZZZZ_ARG_PERSON_NAME=" + arg_set(person_name_s) + "\""
            + " ZZZZ_ARG_ADMIN=" + sw_security + "  "
            + "\"ZZZZ_ARG_PASS=" + arg_set(ic_password.pwd15(permission_s + sw_security,setup_s
            , ic_password.pwd15(computer_s, system_s, person_s + pass_date_s + datetime(DateTime.Now,0).Substring(8, 6) ) + i_1_s)) + "\" "
            : string.Empty) + i_2_s, false);
    }
    //==========================================
    // COMMAND EXE
    //==========================================
    public int process(string i_1_s, string i_2_s , bool i_b)
    {   if (0 != dot_dot_check(i_1_s)) return 5;
        // Both the program and the argument text are checked for '..' paths, and line breaks in
        // them become blanks before Process.Start. With i_b true the call blocks until the process
        // exits, and the Process object is disposed in both cases. Any exception returns 5 with
        // the message in err_s.
        if (0 != dot_dot_check(i_2_s)) return 5;
        try 
        {
            System.Diagnostics.Process process_o = System.Diagnostics.Process.Start(i_1_s.Replace('\r', ' ').Replace('\n', ' '),
                i_2_s.Replace('\r', ' ').Replace('\n',' '));
            using (process_o) if (i_b) process_o.WaitForExit();
        }
        catch (Exception e)
        {
            err_s = "exe(" + i_1_s + ")" + e.Message; return 5;
        }
        return 0;
    }
    // ********************************************************************************* 
    // 　OBJECT         　PROGRAMの先頭部一致。一致すると
    //    O: TITLE:   index以後が次から読み込まれる
    //　　　　　　　　　 prog_c,prog_sはクリアしない
    // ********************************************************************************* 
    public int prog_left(string i_s)
    {
        // prog_left, prog_word and prog_skip all move the shared prog cursor along prog_s.
        return equal_left(ref prog, i_s , prog_s);
    }
    // ********************************************************************************* 
    // 　OBJECT         　PROGRAMのi_s文字まで分離。
    // ********************************************************************************* 
    public int prog_word(ref string o_s, string i_s)
    {
        // Puts in o_s the trimmed text up to the next delimiter from i_s outside single quotes and
        // leaves the delimiter in prog_c; prog_skip moves the cursor the same way without
        // returning the text.
        return word(ref o_s, ref prog, ref prog_c, prog_s, i_s, 1);
    }
    //========================================================
    //  prog_word 値無し
    //========================================================
    public int prog_skip(string i_s)
    {
        string dummy = string.Empty;
        return word(ref dummy, ref prog, ref prog_c, prog_s, i_s, 0);
    }
    //==========================================
    // server_file_path
    //==========================================
    public string server_file_path()
    {
        // All server paths hang off os_drive_s, which set() fixes to /home: FILE/<system>.I for
        // files, TMP/<system>.I/<test_s> for temporary work, and FILE/SHARE for shared messages.
        return os_drive_s + "/I/FILE/" + system_s + ".I";
    }
    //==========================================
    // server_tmp_path
    //==========================================
    public string server_tmp_path()
    {
        return os_drive_s + "/I/TMP/" + system_s + ".I" + "/" + test_s;
    }
    //==========================================
    // server_share_path
    //==========================================
    public string server_share_path()
    {
        return os_drive_s + "/I/FILE/SHARE";
    }

    //==========================================
    //  リモートサーバ実行（halt)
    //==========================================
    public int server_halt_exe(string i_color_s, string i_file_s)
    {   string pathbin = os_drive_s + DIR_S + "I" + DIR_S + "BIN" + DIR_S;
        try
        {
            // Launches I5MENU<OS_S>.EXE from <os_drive_s>/I/BIN with the I5_HALT.TXT script and
            // the file and colour as ZZZZ_ARG_ arguments, without waiting. A launch failure
            // returns 5 and records the message.
            System.Diagnostics.Process.Start(pathbin + "I5MENU" + OS_S + ".EXE", lang_system_s + " " + exe_param_s + " "
                + pathbin + "I5_HALT.TXT ZZZZ_ARG_FILE=" + i_file_s
                + " ZZZZ_ARG_COLOR=" + i_color_s);
        }
        catch (Exception e)
        {
            err_s = "(HALT=" + i_file_s + ")" + e.Message;
            return rc = 5;
        }
        return 0;
    }
     
    /// <summary>
    /// Cuts the text to at most i_i columns, then pads with blanks to exactly i_i columns. 'あいう'
    /// with 5 becomes 'あい' plus one blank, because the third wide character does not fit.
    /// </summary>
    public string fix_form_length(string i_s, int i_i)
    {        string w_s = set_form_length(i_s, i_i);        return w_s.PadRight(w_s.Length + i_i - form_length(w_s));    }

    //========================================================
    //  OBJECT:  桁バイト数まで取る。
    //  I: REF:  指定長さまでの文字列
    //========================================================
    public string set_form_length(string i_s, int i_i)
    {   if (string.Empty != i_s)
        {
            // Returns the longest prefix whose width fits in i_i columns. tlen remembers where the
            // current character started, so a surrogate pair is never split. An empty string comes
            // back as it is.
            int j, length, tlen;
            length = 0;
            for (j = 0; j < i_s.Length; j++)
            {
                tlen = j;
                length += form_length(ref j, i_s[j]);
                if (length > i_i) return i_s.Substring(0, tlen);
            }
        }
        return i_s;    
    }
    // ********************************************************************************* 
    // 　OBJECT         　DB_SOFT
    // ********************************************************************************* 
    public void set_db_soft(string i_db_soft_s)
    {
        // db_s is the first letter of the database software name, or 'M' when the name is empty.
        // set_db then reconfigures db_o and calls sql_close with COMMIT.
        db_soft_s = i_db_soft_s;
        db_s = (0 != db_soft_s.Length) ? db_soft_s.Substring(0, 1) : "M";
        set_db();
    }
    // ********************************************************************************* 
    // 　OBJECT         
    // ********************************************************************************* 
    public void set_db()
    {
        db_o.set(db_s, system_s, db_soft_s);
        sql_o.sql_close(COMMIT, 0);
    }

    // ********************************************************************************* 
    // 　OBJECT         　パスワードの変更
    //  i_s[arg]にrealとtestとlinkがあるときだけ
    // ********************************************************************************* 
    public void set_password(ref string i_s)
    {
        // Acts only for job ZZZZ010540 in REAL mode on the machine named in server_name_s. The
        // *REAL*, *TEST* and *LINK* markers in the text are then replaced with the
        // ic_password.pwddb results for the three stored passwords.
        if ("ZZZZ010540" == job_s && "REAL" == test_s
            && server_name_s == System.Environment.MachineName.ToUpper())
        {
            i_s = i_s.Replace("*REAL*", ic_password.pwddb(password_real_s, "_PASSWORD_REAL", this,"OUT"));
            i_s = i_s.Replace("*TEST*", ic_password.pwddb(password_test_s, "_PASSWORD_TEST", this,"OUT"));
            i_s = i_s.Replace("*LINK*", ic_password.pwddb(password_link_s, "_PASSWORD_LINK", this,"OUT"));
        }
    }
    // ********************************************************************************* 
    // 　OBJECT         　文字列にする
    // ********************************************************************************* 
    public string set_char(string i_s)
    {
        // Quoted SQL literal with its quotes escaped. An empty string becomes ' ' (one blank)
        // because space() is applied after escaping.
        return "'" + space(sql_string(i_s)) + "'";
    }
    // ********************************************************************************* 
    // 　OBJECT         　文字列にする
    // ********************************************************************************* 
    public string sql_char(string i_s)
    {
        // Puts db_o.n_s in front of the quoted literal.
        return db_o.n_s + set_char(i_s);
    }
    //========================================================
    //  OBJECT:  単純変換(SURROGATEは処理できない）
    //========================================================
    public string sql_string(string i_s)
    {
        // Doubles single quotes; when db_s is 'P', backslashes are doubled as well.
        if ("P" == db_s) return i_s.Replace("'", "''").Replace("\\", "\\\\");
        return i_s.Replace("'", "''");
    }
    //========================================================
    //  OBJECT:  sqlのdata 
    //========================================================
    public string sql_data(ic_data i_data_o, string i_s)
    {
        // Turns one ic_data value into SQL text. With i_s empty, types '+', '-' and 'F' go
        // unquoted, and a value that is empty or made only of '0', '+', '-' and '.' becomes 0. Any
        // other number, such as '-0.5', passes as written.
        int i = 0;
        string quo = "'";
        string wk_s = i_data_o.data_s;
        if (string.Empty == i_s && (equal(i_data_o.type1_s, "+", "-", "F")))
        {
            quo = string.Empty;
            if (string.Empty == i_data_o.data_s) wk_s = "0";
            else
                for (i = 0; i < i_data_o.data_s.Length; i++)
                {
                    if (i_data_o.data_s[i] != '0' && i_data_o.data_s[i] != '+'
                        && i_data_o.data_s[i] != '-' && i_data_o.data_s[i] != '.') break;
                }
            if (i == i_data_o.data_s.Length) wk_s = "0";
        }
        else if ("E" == i_data_o.type1_s)
        {   wk_s = datetime_edit(i_data_o.data_s, 2);        quo = "'";   }
        else if (string.Empty == i_s && string.Empty == i_data_o.data_s) wk_s = " "; 
        else wk_s = sql_string(i_data_o.data_s); 
        // Type 'E' values are rebuilt by datetime_edit in SQL form. Otherwise an empty value with
        // no i_s becomes one blank and any other value is escaped. i_s adds wildcards: 'L' a
        // trailing %, 'E' a leading % and 'I' both. Quoted values get the db_o.n_s prefix when
        // type1_s starts with a code in type1_nchar_s or type2_c is in type2_nchar_s. AB'C with
        // i_s 'L' gives 'AB''C%'.
        return  ((("'" == quo) && (-1 != type1_nchar_s.IndexOf(i_data_o.type1_s[0]) || -1 != type2_nchar_s.IndexOf(i_data_o.type2_c)))
           ? db_o.n_s : string.Empty) + quo + (equal(i_s, "I", "E") ? "%" : string.Empty) + wk_s
            + (equal(i_s, "L","I")? "%" : string.Empty) + quo;
    }
    //========================================================
    //  OBJECT:  permission
    //========================================================
    public string sql_permission()
    {
        // Any exception while reading program_o.job_permission_s, including a
        // NullReferenceException when program_o is not set, gives 'ZZZZ'.
        string w_s;
        try
        {
            w_s = program_o.job_permission_s;
        }
        catch (Exception) { w_s = "ZZZZ"; }
        return w_s;
    }
    // ********************************************************************************* 
    // 　OBJECT         　型名から型コード
    // ********************************************************************************* 
    public string type(string i_type_s)
    {
        // Maps an SQL type name to a type code by exact, case-sensitive match: DECIMAL and INT
        // give '-', FLOAT and DOUBLE give 'F', DATETIME, DATE and TIMESTAMP give 'E', and anything
        // else gives a blank.
        string[] Aok = new string[] { "DECIMAL", "INT" };
        string[] Fok = new string[] { "FLOAT", "DOUBLE" };
        string[] Eok = new string[] { "DATETIME", "DATE", "TIMESTAMP" };

        if (-1 != Array.IndexOf(Aok,i_type_s))  return "-";
        if (-1 != Array.IndexOf(Fok, i_type_s)) return "F";
        if (-1 != Array.IndexOf(Eok, i_type_s)) return "E";
        return " ";
    }

    //==================================================
    //  i_char_s のいずれかの文字まで（'内は除く）
    //==================================================
    public int word(ref string o_s, ref int io_index , ref char o_char_c
        , string i_s , string i_char_s , int sw_set)
    {
        // A single quote is always added to the delimiter set, so quoted runs can be stepped over
        // and a delimiter inside '...' is ignored.
        char[] sw = (i_char_s + "'" ).ToCharArray() ;
        int wj = io_index;
        while (true)
        {
            if (i_s.Length <= io_index
                || -1 == (io_index = i_s.IndexOfAny(sw, io_index))) break;
            if ('\'' == i_s[io_index])
            {
                io_index++;
                if (i_s.Length <= io_index) break;
                if (-1 == (io_index = i_s.IndexOf('\'', io_index))) break;
                io_index++;
            }
            else
            {
                // On a delimiter, o_s gets the trimmed text from the start index up to it (when
                // sw_set is 1), o_char_c gets the delimiter, and io_index moves past it. For
                // "A='x,y',B" from 0 with ',', the text is "A='x,y'", the delimiter is ',' and the
                // new index is 8.
                if (1 == sw_set) o_s = i_s.Substring(wj, io_index - wj).Trim();
                o_char_c = i_s[io_index++];
                return 0;
            }
        }
        // With no delimiter, or an unclosed quote, io_index goes to the end and o_char_c to '\0'.
        // o_s gets the untrimmed rest, empty when already at the end, err_s names the missing
        // characters, and 1 is returned.
        io_index = i_s.Length; o_char_c = '\0';
        if (1 == sw_set) o_s = (wj >= i_s.Length) ? string.Empty : i_s.Substring(wj);
        err_s = "'" + i_char_s + "' not found";
        return 1;
    }

    // ********************************************************************************* 
    // 　OBJECT         　タイトルバー表示
    // ********************************************************************************* 
    public void title_bar()
    {
        // The title shows the window slot, the program list count, job, system, server and
        // language, then the job name and title when set, and finally the version; the same text
        // stays in text_s.
        text_s = window_s
            + " " + program_list_o.a.Count.ToString() + "/" + job_s
            + "/" + system_s + "/" + server_name_s + "/" + lang_s
            + " " + ((string.Empty == job_name_s) ? string.Empty : "(" + job_name_s + ")")
            + ((string.Empty == title_s) ? string.Empty : "[" + title_s + "]")
            + " I VER " + VERSION_S;
        form_o.Text = text_s;
    }
    //========================================================
    //  OBJECT:  TODECIMAL
    //  I: REF:  数値文字列をデシマルに
    //========================================================
    public int to_decimal(ref decimal o_d, string i_s, char i_type_c, int i_sw)
    {
        // Empty text gives 0 and success. Convert.ToDecimal uses the current culture, and a failed
        // conversion returns 1. A negative result is rejected and reset to 0 unless the type is
        // '-'. err_s is written only when i_sw is 1.
        o_d = 0;
        if (string.Empty == i_s) return 0;
        try
        { o_d = System.Convert.ToDecimal(i_s); }
        catch (Exception)
        {
            if (1 == i_sw) { err_s = "(" + i_s + ") Not Decimal"; }
            return 1;
        }
        if ('-' != i_type_c && 0 > o_d)
        {            if (1 == i_sw) err_s = "(" + i_s + ") Minus";
            o_d = 0; return 1;        }
        return 0;
    }
    //========================================================
    //  OBJECT:  todouble
    //  I: REF:  数値文字列をdoubleフローティング
    //========================================================
    public int to_double(ref double o_e, string i_s, int i_sw)
    {
        // Same pattern without a sign rule: empty text is 0, and a failed conversion returns 1,
        // setting err_s only when i_sw is 1.
        o_e = 0;
        if (string.Empty == i_s) return 0;
        try { o_e = System.Convert.ToDouble(i_s); }
        catch (Exception) 
        { if (1 == i_sw) err_s = "(" + i_s + ") not FLOAT(double)";
            return 1;        }
        return 0;
    }
    //=========================================
    //   to_int
    //=========================================
    public int to_int(ref int o_i, string i_s, char i_type_c)
    {
        // Type '-' allows negatives, type '0' also rejects zero, and every other type rejects
        // negatives. Unlike the other converters it always writes err_s on failure. Empty text is
        // 0, so with type '0' it fails as zero.
        o_i=0;
         if (string.Empty != i_s)
         {
             try { o_i = System.Convert.ToInt32(i_s); }
             catch (Exception){ err_s = "(" + i_s + ") not int"; return 1; }
         }
         if ( '-' != i_type_c &&  0 > o_i)
         {
             err_s = "(" + i_s + ") Minus";
             o_i = 0; return 1;
         }
         if ('0' == i_type_c && 0 == o_i)
         {
             err_s = "(" + i_s + ") Zero"; o_i = 0; return 1;
         }
        return 0;
    }
    //＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
    //　OBJECT         　ファイルの1行読み込み
    //＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
    public int read(string i_file_s, string i_encoding_s, ref string o_data_s)
    {
        // Opens the file, reads one line into o_data_s and closes it. The return is the open code
        // when opening fails, with o_data_s empty, and the read code otherwise.
        int sw;
        ic_read read_o = new ic_read(this);
        o_data_s = string.Empty;
        if (0 == (sw = read_o.open(i_file_s, i_encoding_s)))
        {
            sw = read_o.read();
            o_data_s = read_o.data_s;
            read_o.close();
        }
        return sw;
    }
    // ********************************************************************************* 
    // 　OBJECT         　trace
    // ********************************************************************************* 
    public void trace(int i_sw, string i_s)
    {
        // sw_trace_s '1' traces every call, '0' traces only calls with i_sw 1, and any other value
        // traces nothing.
        if ("1" == sw_trace_s || ("0" == sw_trace_s && 1 == i_sw))
        {
            write(trace_s, trace_add_s, "UTF-8", i_s) ;
            trace_add_s = "ADD";
        }
    }

    // ********************************************************************************* 
    //  JOB使用回数
    // ********************************************************************************* 
    public int use_job(int i_sw)
    {
        // Counts one use of the job per month, job, computer and person in _I_USE_TABLE. With i_sw
        // 0 it runs only when sw_use_job is set. Once past that test the flag is cleared, and only
        // then does TEST mode return 0.
        string where_s;
        string tablename_s = sql_o.m_real_dbo_zzzz() + "_I_USE_TABLE";
        if (0 == i_sw && 0 == sw_use_job) return 0;
        sw_use_job = 0;
        if ("TEST" == test_s) return 0;
        where_s = string.Empty
                + " WHERE ZZZZ_YEAR_MONTH=" + db_o.sql_yyyymm_s + " "
                + "AND ZZZZ_JOB='" + space(sql_string(job_s)) + "' "
                + "AND ZZZZ_COMPUTER='" + space(sql_string(computer_s)) + "' "
                + "AND ZZZZ_PERSON='" + ((string.Empty == person_s) ? "?" : sql_string(person_s)) + "'";
        // First inserts a row with a count of zero when none exists (INSERT ... SELECT ... WHERE
        // NOT EXISTS), then adds one to ZZZZ_USE and clears Z_CANCEL, so the first use in a month
        // ends with a count of 1. An empty person is stored as '?'.
        if (0 != sql_o.sql_dbo_zzzz(
            "INSERT INTO  " + tablename_s + "(Z_ADD," +
            "ZZZZ_YEAR_MONTH,ZZZZ_JOB,ZZZZ_COMPUTER,ZZZZ_PERSON,ZZZZ_USE)" +
            "SELECT " + db_o.date_value_s + "," + db_o.sql_yyyymm_s + ",'" + space(sql_string(job_s)) + "','" + space(sql_string(computer_s)) + "','"
            + ((string.Empty == person_s) ? "?" : sql_string(person_s)) + "'" + ",0 " + db_o.from_dual_s
            + " WHERE NOT EXISTS(SELECT ZZZZ_YEAR_MONTH FROM " + tablename_s + where_s + ")")) return 5;

        if (0 != sql_o.sql_dbo_zzzz(
            "UPDATE " + tablename_s
            + " SET ZZZZ_USE=ZZZZ_USE+1,Z_CANCEL=NULL"
            + where_s)) return 5;
        return 0;
    }
    //===========================================
    //  windowの起動
    //===========================================
    public int window_begin()
    {
        // Takes the first free slot among $WINDOW00$.$$$ to $WINDOW99$.$$$ in the current
        // directory. A slot counts as free when read() on it returns more than 1 and
        // window_write_o can open it. The two-digit number becomes window_s, and the writer stays
        // open until window_end. When all 100 slots fail, it sets sw_err to 9.
        int i;
        string wk_s;
        string filename_s=string.Empty;
        for (i = 0; 100 > i; i++)
        {
            string num_s = i.ToString("d2");
             wk_s = "$WINDOW" + num_s + "$.$$$";
            if (1 < read(wk_s, string.Empty, ref filename_s)
                && 0 == window_write_o.open(wk_s, string.Empty,string.Empty))
            {                window_s = num_s;  window_file_s = wk_s;
                return 0;            }
        }
        err_s = "window 99 orver"; sw_err = 9;
        return 1;
    }
    //===========================================
    //  windowの終わり
    //===========================================
    public void window_end()
    {
        // Cancels any pending socket receive first. Then, only when a slot was taken, it closes
        // the writer and deletes its file, ignoring errors from the delete.
        socket_o.receive_cancel();
        if (string.Empty != window_file_s)
        {            window_write_o.close();
            try
            {                System.IO.File.Delete(window_write_o.file_s);            }
            catch (System.Exception) { }
        }
    }
    //===========================================
    //  write
    //===========================================
    public int write(string i_file_s, string i_append_s, string i_encoding_s, string i_data_s)
    {
        // Open, write and close are chained: the first nonzero code is returned, and a failed
        // write skips the close.
        int sw;
        ic_write write_o = new ic_write(this);
        if (0 == (sw = write_o.open(i_file_s, i_append_s, i_encoding_s)))
        {
            if (0 == (sw = write_o.write(i_data_s)))
                sw = write_o.close();
        }
        return sw;
    }
    //========================================================
    //   OBJECT:   z_create()
    //========================================================
    public string z_create()
    {
        // Column definitions for the audit columns. Z_CANCEL and Z_CHANGE take db_o.sql_null_s,
        // Z_ADD defaults to the current date value and is NOT NULL, each *_PERSON is CHAR(8)
        // defaulting to a blank, and Z_LAST_COMPUTER CHAR(15) and Z_LAST_JOB CHAR(10) close the
        // list.
        return z_create("CANCEL") + "," + z_create("CHANGE") + "," + z_create("ADD")
            + ",Z_LAST_COMPUTER" + z_char("15") + ",Z_LAST_JOB" + z_char("10") ;
    }

    private string z_char(string i_s)
    {        return " CHAR(" + i_s + ") DEFAULT ' ' NOT NULL";    }    
    //========================================================
    //  OBJECT:  Z共通
    //========================================================
    public string z_insert_name()
    {
        // Column list Z_ADD, Z_ADD_PERSON, Z_LAST_COMPUTER, Z_LAST_JOB. z_insert_value yields the
        // matching values in the same order, so the two must change together.
        return z_z("ADD",string.Empty) +","+ z_last(string.Empty);
    }
    public string z_insert_value()
    {
        // Values in column order: the current date value, then person, computer and job, each
        // escaped and set to a blank when empty.
        return db_o.date_value_s + ",'"+space(sql_string(person_s))+"','"
                + space(sql_string(computer_s)) + "','" + space(sql_string(job_s)) + "'";
    }
    public string z_update(string i_s, string i_o_s)
    {
        // Builds the audit part of an UPDATE. A plain kind such as CHANGE or CANCEL sets Z_<kind>
        // and Z_<kind>_PERSON, and ADD also nulls Z_CANCEL and Z_CHANGE first. Every form also
        // sets the last computer and job.
        int i=0; string equal_s="=";
        // ADD_CHANGE1 yields only the column names and ADD_CHANGE2 only the values, so together
        // they form matching lists; any other kind starting with ADD_CHANGE yields full
        // assignments.
        if ("ADD_CHANGE1" == i_s) { i = 1; equal_s=string.Empty;}
        else if ("ADD_CHANGE2" == i_s) { i = 2; equal_s = string.Empty; }
        else if (i_s.StartsWith("ADD_CHANGE") ) i = 3;
        // In the ADD_CHANGE forms, a row whose Z_CANCEL is set (columns prefixed by i_o_s) counts
        // as added again: it gets a new Z_ADD and add person and keeps its old Z_CHANGE. A live
        // row keeps Z_ADD and gets a new Z_CHANGE and change person. Z_CANCEL is always nulled.
        return ((0 !=i) ? ((2 != i)? "Z_CANCEL"  : string.Empty)  + equal_s + ((1 != i) ? "CAST(NULL AS "
                      + db_o.sql_datetime_s + ")" : string.Empty) + ","
            + ((2 != i) ? "Z_ADD" : string.Empty) + equal_s
            + ((1 != i) ? "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN " + i_o_s + "Z_ADD ELSE "
                   + db_o.date_value_s + " END" : string.Empty) + ","
            + ((2 != i) ? "Z_ADD_PERSON" : string.Empty) + equal_s
            + ((1 != i) ? "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN " + i_o_s
                   + "Z_ADD_PERSON ELSE '" + space(sql_string(person_s)) + "' END" : string.Empty) + ","
            + ((2 != i) ? "Z_CHANGE" : string.Empty) + equal_s
            + ((1 != i) ? "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN "
                   + db_o.date_value_s + " ELSE " + i_o_s + "Z_CHANGE END" : string.Empty) + ","
            + ((2 != i) ? "Z_CHANGE_PERSON" : string.Empty) + equal_s
            + ((1 != i) ? "CASE WHEN " + i_o_s + "Z_CANCEL IS NULL THEN '" + space(sql_string(person_s))
               + "' ELSE " + i_o_s + "Z_CHANGE_PERSON END" : string.Empty)
          : (("ADD" != i_s) ? string.Empty : "Z_CANCEL=CAST(NULL AS " + db_o.sql_datetime_s + "),Z_CHANGE=CAST(NULL AS " + db_o.sql_datetime_s + "),")
          + "Z_" + i_s + "=" + db_o.date_value_s
            + ",Z_" + i_s + "_PERSON='" + space(sql_string(person_s)) + "'")
             + "," + ((2 != i) ? "Z_LAST_COMPUTER" : string.Empty) + equal_s + ((1 != i) ? "'"
            + space(sql_string(computer_s)) + "'" : string.Empty)
            + "," + ((2 != i) ? "Z_LAST_JOB" : string.Empty) + equal_s
            + ((1 != i) ? "'" + space(sql_string(job_s)) + "'" : string.Empty);
    }

    private string z_last(string i_sep_s)
    {
        // With i_sep_s set to '"', the names come out as "Z_LAST_COMPUTER","Z_LAST_JOB".
        return i_sep_s + "Z_LAST_COMPUTER" + i_sep_s + "," + i_sep_s + "Z_LAST_JOB" + i_sep_s;
    }
    private string z_z(string i_s ,string i_sep_s )
    {
        return i_sep_s + "Z_" + i_s + i_sep_s + "," + i_sep_s + "Z_" + i_s + "_PERSON" + i_sep_s;
    }
    public string z_all_name(string i_sep_s)
    {
        // All eight audit column names in the order cancel, change, add, last, each wrapped in
        // i_sep_s.
        return z_z("CANCEL",i_sep_s) + "," + z_z("CHANGE",i_sep_s) + "," + z_z("ADD",i_sep_s) + "," + z_last(i_sep_s);
    }

    private string z_create(string i_s)
    {
        return "Z_" + i_s + " " + db_o.sql_datetime_s + " " + (("ADD" != i_s) ? db_o.sql_null_s : "DEFAULT " + db_o.date_value_s + " NOT NULL")
            + ",Z_" + i_s + "_PERSON" + z_char("8");
    }
    //========================================================
    //  OBJECT:  SPACE
    //========================================================
    private string space(string i_s)
    {
        // An empty string becomes one blank, so literals built with it are never ''.
        return (string.Empty != i_s) ? i_s : " ";
    }
    //========================================================
    //  OBJECT:  空白前取る space_cut
    //  I: REF:  PASSWORD,CMD用
    //========================================================
    public void space_cut(ref string i_s)
    {
        int i = 0;
        // Keeps the text before the first blank, in place; text with no blank is left unchanged.
        if (-1 != (i = i_s.IndexOf(' '))) i_s = i_s.Substring(0, i);
    }
    //========================================================
    //  OBJECT:  UDP用 arg
    //  I: REF:  半角クオーテーション等の処理
    //========================================================
    public string arg_set(string i_s)
    {
        // Escapes characters for an argument using '#' sequences. '#' itself is encoded first, as
        // '#c', so the codes added afterward cannot be confused with text: 'a"b' becomes 'a#qb'.
        i_s = i_s.Replace("#", "#c");
        i_s = i_s.Replace("\"", "#q");
        i_s = i_s.Replace("%", "#p");
        i_s = i_s.Replace("!", "#e");
        i_s = i_s.Replace("`", "#a");
        i_s = i_s.Replace("\\", "#y");
        return i_s;
    }
    //========================================================
    //  OBJECT:  UDP用 ARG
    //  I: REF:  半角クオーテーション等を戻す
    //========================================================
    public string arg_get(string i_s)
 {
        // Decodes the other codes first and turns '#c' back into '#' last. An original '#q'
        // travels as '#cq', which none of the earlier replacements matches, and comes back as
        // '#q'.
        i_s = i_s.Replace("#q", "\"");
        i_s = i_s.Replace("#p", "%");
        i_s = i_s.Replace("#e", "!");
        i_s = i_s.Replace("#a", "`");
        i_s = i_s.Replace("#y", "\\");
        i_s = i_s.Replace("#c", "#");
        return i_s;
    }
    public string before_one_sec(string i_s)
    {
        // Steps an HHmmss string back by one second, borrowing from minutes and then hours:
        // '120000' gives '115959', and '000000' wraps to '235959'. Any conversion error leaves the
        // input as it was.
        int hh=0;
        int mm = 0;
        int ss = 0;
        try
        {
            ss = System.Convert.ToInt32(i_s.Substring(4, 2));
            if (0 < ss) { ss--;                i_s = i_s.Substring(0, 4) + ss.ToString("D2");            }
            else 
            {
                mm = System.Convert.ToInt32(i_s.Substring(2, 2));
                if (0 < mm)
                {
                    mm--;
                    i_s = i_s.Substring(0, 2) + mm.ToString("D2") + "59";
                }
                else
                {
                    hh = System.Convert.ToInt32(i_s.Substring(0, 2));
                    if (0 < hh) hh--;
                    else hh = 23;
                    i_s = hh.ToString("D2") + "5959" ;
                }
            }
        }
        catch (Exception) { }  
        return i_s;
    }
    public string set_display(char i_type2_c, string i_s)
    {
        // For type2 '*', the trimmed value is masked. Half-width and kana characters become '*',
        // wide characters and surrogate pairs become the full-width '＊', and combining marks are
        // dropped. Other types return the value unchanged and untrimmed.
        if ('*' == i_type2_c)
        {
            string w_s = string.Empty;
            i_s = i_s.Trim();
            for (int j = 0; j < i_s.Length; j++)
            {
                int i = kind_code(i_s[j]);
                if (i == HALF || i == KANA) w_s = w_s + "*";
                else if (i == FULL || i == SURROGATE) w_s = w_s + "＊";
                if (SURROGATE == i) j++;
            }
            return w_s;
        }
        return i_s;
    }
    /// <summary>
    /// SURROGATE,UNIONが含まれて位置、桁、分割を行う
    /// JSでは文字はSURROGATE,UNION合計で１文字
    /// </summary>
    public int unicode_length(string i_s)
    {
        // Counts a surrogate pair as one character, and a base character together with its
        // following nonspacing marks as one. 'e' followed by U+0301 and then 'x' gives 2.
        int len = 0;
        for (int i = 0; i < i_s.Length; )
        {
            if (char.IsSurrogate(i_s[i])) i++;
            else while (true) if (i + 1 < i_s.Length && UNION == kind_code(i_s[i + 1])) i++; else break;
            i++; len++;
        }
        return len;
    }
    /// <summary>
    /// Substring measured in those same character units. i_pos is 1-based, an i_len of -1 takes the
    /// rest, and a start past the end gives an empty string.
    /// </summary>
    public string set_unicode(string i_s, int i_pos, int i_len, int i_sw)
    {
        //  i_sw 0切捨 1有効文字数
        int now = 1; int start, e;
        for (start = 0; now < i_pos && start < i_s.Length; start++, now++)
        {
            if (char.IsSurrogate(i_s[start])) start++;
            while (true)
                if (start + 1 < i_s.Length && UNION == kind_code(i_s[start + 1])) start++; else break;
        }
        if (start >= i_s.Length) return string.Empty;

        if (-1 == i_len) return i_s.Substring(start);

        now = start; int e_bak = start;
        for (e = 0; e < i_len && start < i_s.Length; e++)
        {
            if (char.IsSurrogate(i_s[start]))
            {
                start++;
                start++;
            }
            else
            {
                start++;
                while (true)
                    if (start < i_s.Length && UNION == kind_code(i_s[start])) start++; else break;
            }
            // With i_sw 0 the result may hold at most i_len UTF-16 units, and a character that
            // would go past that is dropped by stepping back to e_bak. With i_sw 1, i_len counts
            // characters. For 'a', a surrogate pair and 'b', with position 1 and length 2, i_sw 0
            // gives 'a' and i_sw 1 gives 'a' plus the pair.
            if (0 == i_sw && i_len < (start - now))
            {
                start = e_bak;
                break;
            }
            if (e + 1 == i_len) break;
            e_bak = start;
        }
        if (start > i_s.Length) start = i_s.Length;
        return i_s.Substring(now, start - now);
    }
    //==============================================
    //  I: REF:   エンコーディング取得
    //==============================================
    public System.Text.Encoding encoding(string i_s)
    {
        // An empty name gives Encoding.Default. An unknown name sets err_s and returns null.
        if (string.Empty == i_s) return System.Text.Encoding .Default;
        try { return System.Text.Encoding.GetEncoding(i_s); }
        catch (ArgumentException) { err_s= "Encoding("+i_s+") Error"; }
        return null;
    }
    //==============================================
    //  I: REF:   1文字ずつ描画
    //==============================================
    public void draw_string(Graphics i_g, float i_width, string i_s, Font i_f , Brush i_b, float i_x , float i_y)
    {
        string w_s = string.Empty;
        float x = i_x;
        // Draws one character or surrogate pair at a time on a fixed grid. When i_width is 0, the
        // cell width is a tenth of the measured width of ten 'X'. Each character advances by
        // form_length cells, so wide ones take two.
        if (0 == i_width) i_width = i_g.MeasureString("XXXXXXXXXX", i_f).Width / 10f;
        for (int j = 0; i_s.Length > j; j++)
        {
            w_s = string.Empty + i_s[j];
            if (char.IsSurrogate(i_s[j])  && i_s.Length > j + 1)
                w_s += i_s[j = j + 1];
            try
            {                i_g.DrawString(w_s, i_f, i_b, (UNION != kind_code(w_s[0])) ? i_x : x, i_y,sf_o);
            }
            catch (Exception ) { }
            // x keeps the previous character's position, so a combining mark, whose width is 0, is
            // drawn over the character before it.
            x = i_x;  i_x += form_length(w_s[0]) * i_width;
        }
    }
    //========================================================
    //    I: REF:  比較
    //===============================================
    public bool equal(string i_s, string i1_s)
    {   if (i_s == i1_s) return true; return false;    }
    /// <summary>
    /// Each equal overload returns true when the first argument equals any of the others; the
    /// string overloads use ==, which compares ordinally.
    /// </summary>
    public bool equal(string i_s, string i1_s, string i2_s)
    {   if (i_s == i1_s || i_s == i2_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s, string i8_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s || i_s == i8_s) return true; return false;    }
    public bool equal(string i_s, string i1_s, string i2_s, string i3_s, string i4_s, string i5_s, string i6_s, string i7_s, string i8_s, string i9_s)
    {   if (i_s == i1_s || i_s == i2_s || i_s == i3_s || i_s == i4_s || i_s == i5_s || i_s == i6_s || i_s == i7_s || i_s == i8_s || i_s == i9_s) return true; return false;    }
    public bool equal(char i_c, char i1_c)
    {   if (i_c == i1_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c)
    {   if (i_c == i1_c || i_c == i2_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c, char i8_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c || i_c == i8_c) return true; return false;    }
    public bool equal(char i_c, char i1_c, char i2_c, char i3_c, char i4_c, char i5_c, char i6_c, char i7_c, char i8_c, char i9_c)
    {   if (i_c == i1_c || i_c == i2_c || i_c == i3_c || i_c == i4_c || i_c == i5_c || i_c == i6_c || i_c == i7_c || i_c == i8_c || i_c == i9_c) return true; return false;    }
    public bool equal(int i, int i1)
    {   if (i == i1) return true; return false;    }
    public bool equal(int i, int i1, int i2)
    {   if (i == i1 || i == i2) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3)
    {   if (i == i1 || i == i2 || i == i3) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4)
    {   if (i == i1 || i == i2 || i == i3 || i == i4) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5)
    {   if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6)
    {   if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7)
    {   if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6 || i == i7) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7, int i8)
    {   if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6 || i == i7 || i == i8) return true; return false;    }
    public bool equal(int i, int i1, int i2, int i3, int i4, int i5, int i6, int i7, int i8, int i9)
    {   if (i == i1 || i == i2 || i == i3 || i == i4 || i == i5 || i == i6 || i == i7 || i == i8 || i == i9) return true; return false;    }
    //======================================================
    //  ArrayList of char -> string
    //======================================================
    public string to_string(System.Collections.ArrayList i_a)
    {
        // Every element must be a char; anything else makes the foreach cast throw
        // InvalidCastException.
        StringBuilder sb = new StringBuilder();
        foreach (char c in i_a) sb.Append(c);
        return sb.ToString();
    }
    //======================================================
    //  I5TIME: job group and step times
    //======================================================
    public string jobg_begin_time_s = string.Empty;
    public string jobg_job_s = string.Empty;
    public string jobg_begin_job_s = string.Empty;
    public string jobg_begin_menu_s = string.Empty;
    public string begin_time_s = string.Empty;
    public string end_time_s = string.Empty;
    //  BEGIN/END/ERROR of a job group: one line appended to the shared TIME_<system>.TXT
    public int time_send(string i_begin_time_s, string i_job_s, string i_kind_s, string i_msg_s)
    {
        // Columns are padded to fixed widths (server 16, system 9, test mode 5, job 11) so the
        // appended lines line up. The file is opened in ADD mode as UTF-8, and the write's return
        // code is passed back.
        return write(server_share_path() + DIR_S + "MESSAGE" + DIR_S + "TIME_" + system_s + ".TXT", "ADD", "UTF-8",
            "  " + datetime(DateTime.Now, 1) + " " + server_name_s.PadRight(16) + system_s.PadRight(9) + test_s.PadRight(5)
            + i_job_s.PadRight(11) + "[" + i_kind_s + "] " + i_begin_time_s + " " + i_msg_s);
    }
    //  status row of job_s (RUN / " " done / ERROR): ERROR first rolls back the failed step's work; commits
    //  (job_s compared as CHAR(10), so a shorter group code with its trailing blanks finds its row)
    public int update_time(string i_status_s, string i_msg_s)
    {
        string table_s = sql_o.m_real_dbo_zzzz() + "_I_TIME_TABLE";
        if ("ERROR" == i_status_s) sql_o.sql_close(ROLLBACK, 1);
        // The {n} markers refer to sql_o.parameter_a, which is filled just before each statement.
        // The insert adds the row for job_s and test_s only when it is missing, and the update
        // then sets status, begin time and message along with the CHANGE audit columns.
        sql_o.parameter_a.AddRange(new object[] { job_s, test_s });
        if (0 != sql_o.sql_dbo_zzzz("INSERT INTO " + table_s + "(" + z_insert_name() + ",ZZZZ_JOB,ZZZZ_REAL_TEST) SELECT "
                + z_insert_value() + ",{0},{1} " + db_o.from_dual_s
                + " WHERE NOT EXISTS(SELECT ZZZZ_JOB FROM " + table_s + " WHERE ZZZZ_JOB=CAST({0} AS CHAR(10)) AND ZZZZ_REAL_TEST={1})")) return 5;
        // PadRight(1) turns an empty status or message into one blank. The begin time is
        // jobg_begin_time_s when the status is blank or begin_time_s is empty, and begin_time_s
        // otherwise.
        sql_o.parameter_a.AddRange(new object[] { i_status_s.PadRight(1),
            ("" == i_status_s || "" == begin_time_s) ? jobg_begin_time_s : begin_time_s, i_msg_s.PadRight(1), job_s, test_s });
        if (0 != sql_o.sql_dbo_zzzz("UPDATE " + table_s + " SET ZZZZ_STATUS={0},ZZZZ_BEGIN_TIME={1},ZZZZ_MESSAGE={2},"
                + z_update("CHANGE", string.Empty) + " WHERE ZZZZ_JOB=CAST({3} AS CHAR(10)) AND ZZZZ_REAL_TEST={4}")) return 5;
        // Commits both statements; a failure in either returns 5 before reaching the commit.
        sql_o.sql_close(COMMIT, 1);
        return 0;
    }
    //  START/STOP row of a step (Z_ADD = when; STOP carries the step's begin time); commits the step's work
    public int insert_time_log(string i_begin_time_s, string i_job_s, string i_kind_s, string i_name_s)
    {
        // Parameters follow the column order job, test mode, kind, begin time, name; an empty
        // begin time or name becomes one blank.
        sql_o.parameter_a.AddRange(new object[] { i_job_s, test_s, i_kind_s, i_begin_time_s.PadRight(1), i_name_s.PadRight(1) });
        if (0 != sql_o.sql_dbo_zzzz("INSERT INTO " + sql_o.m_real_dbo_zzzz() + "_I_TIME_LOG_TABLE(" + z_insert_name()
            + ",ZZZZ_JOB,ZZZZ_REAL_TEST,ZZZZ_KIND,ZZZZ_BEGIN_TIME,ZZZZ_NAME) VALUES(" + z_insert_value() + ",{0},{1},{2},{3},{4})")) return 5;
        sql_o.sql_close(COMMIT, 1);
        return 0;
    }
    //  sw_cgi: 1 <head> written (ic_cgi.begin), 2 <body> opened
    public void cgi_abort(string i_msg_s)
    {
        // Closes the head first when only the head has been written, so the error paragraph lands
        // in the body; the message is written exactly as passed.
        if (1 == sw_cgi) { Console.WriteLine("</head><body>"); sw_cgi = 2; }
        Console.WriteLine("<p class=\"red\">" + i_msg_s + "</p>");
    }
    public void cgi_end()
    {
        // Does nothing when no CGI output was started. An error in err_s goes out HTML-encoded
        // together with err2_s, and the head is closed if it is still open.
        if (0 == sw_cgi) return;
        if (string.Empty != err_s) cgi_abort(System.Net.WebUtility.HtmlEncode(err_s + " " + err2_s));
        if (1 == sw_cgi) Console.WriteLine("</head><body>");
        //  the body: the records that the job put out with OUTPUT{..}, one a line, values as given
        if (null != program_o && 0 < program_o.output_column_cnt)
            for (int i = 0; i < program_o.sql0_a.Count; i += program_o.output_column_cnt)
                Console.WriteLine(string.Concat(program_o.sql0_a.GetRange(i, Math.Min(program_o.output_column_cnt, program_o.sql0_a.Count - i)).ToArray()));
        // Records are cut from sql0_a in groups of output_column_cnt values joined with no
        // separator, and a final short group is written with whatever values it has. The page is
        // closed last.
        Console.WriteLine("</body></html>");
    }
}
