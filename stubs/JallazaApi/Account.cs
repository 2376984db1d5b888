// Stand-in for the hospital API's account services: registration by national id, OTPs (the console log stands for the SMS), login, national sign-on, password restore, app-version check.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace JallazaApi;

/// <summary>Account data (seed key "Account") and the OTPs issued so far.</summary>
public class AccountData
{
    /// <summary>Key of the app's password encryption (Security.Encrypt(pwd, "1234")).</summary>
    public string PasswordKey { get; set; } = "1234";
    /// <summary>Key of the app's version and sign-on tokens (the app's literal "&lt;ENCRYPTION_KEY&gt;").</summary>
    public string TokenKey { get; set; } = "<ENCRYPTION_KEY>";
    /// <summary>Current app version per PLATFORM ("Android", "IPhone"); older versions are told to update.</summary>
    public Dictionary<string, string> CurrentVersion { get; set; } = new() { ["Android"] = "1.0", ["IPhone"] = "1.0" };
    /// <summary>The password the sign-on sends (the app's literal "&lt;IAM_LOGIN_PASSWORD&gt;", encrypted with TokenKey).</summary>
    public string SignOnPassword { get; set; } = "<IAM_LOGIN_PASSWORD>";
    public int OtpMinutes { get; set; } = 5;
    public int OtpTries { get; set; } = 5;
    public int NextSeqId { get; set; } = 5001;
    public List<Otp> Otps { get; set; } = new();
}

/// <summary>An OTP the stand-in sent ("SMS" = console line). PURPOSE: "login", "register", "restore".</summary>
public class Otp
{
    public string SEQID { get; set; }
    public string PATNO { get; set; }
    public string MOBILENO { get; set; }
    public string CODE { get; set; }
    public string PURPOSE { get; set; }
    public DateTime ISSUED { get; set; }
    public DateTime EXPIRES { get; set; }
    /// <summary>Set when AuthenticateOTP accepted the code (once only).</summary>
    public bool VERIFIED { get; set; }
    /// <summary>Set when the verified OTP was spent (account created / password reset).</summary>
    public bool USED { get; set; }
    public int FAILS { get; set; }
    /// <summary>For "register": the e-mail and password (plain) of the request.</summary>
    public string EMAIL { get; set; }
    public string PASSWORD { get; set; }
}

/// <summary>The app's Security scheme: TripleDES, key = MD5(UTF-8 key), ECB, PKCS7, Base64.</summary>
public static class Crypto
{
    static TripleDES Create(string key)
    {
        var t = TripleDES.Create();
        t.Key = MD5.HashData(Encoding.UTF8.GetBytes(key ?? ""));
        t.Mode = CipherMode.ECB;
        t.Padding = PaddingMode.PKCS7;
        return t;
    }

    public static string Encrypt(string plain, string key)
    {
        using var t = Create(key);
        var b = Encoding.UTF8.GetBytes(plain ?? "");
        return Convert.ToBase64String(t.CreateEncryptor().TransformFinalBlock(b, 0, b.Length));
    }

    public static string Decrypt(string cipher, string key)
    {
        if (string.IsNullOrEmpty(cipher))
            return "";
        using var t = Create(key);
        var b = Convert.FromBase64String(cipher);
        return new UTF8Encoding(false, true).GetString(t.CreateDecryptor().TransformFinalBlock(b, 0, b.Length));
    }

    /// <summary>The plain text, or null when the value is not a cipher of that key.</summary>
    public static string TryDecrypt(string cipher, string key)
    {
        try { return Decrypt(cipher, key); }
        catch (Exception e) when (e is FormatException or CryptographicException or ArgumentException) { return null; }
    }
}

public partial class State
{
    public AccountData Account { get; set; } = new();

    /// <summary>Issues an OTP, logs the "SMS" and returns it.</summary>
    public Otp IssueOtp(Patient p, string purpose)
    {
        lock (Gate)
        {
            var otp = new Otp
            {
                SEQID = (Account.NextSeqId++).ToString(CultureInfo.InvariantCulture),
                PATNO = p.PATNO,
                MOBILENO = p.MOBILE_NO,
                CODE = RandomNumberGenerator.GetInt32(1000, 10000).ToString(CultureInfo.InvariantCulture),
                PURPOSE = purpose,
                ISSUED = Now,
                EXPIRES = Now.AddMinutes(Account.OtpMinutes),
            };
            Account.Otps.Add(otp);
            Console.WriteLine($"SMS to {otp.MOBILENO}: your PelriNo code is {otp.CODE} (SEQID {otp.SEQID}, {purpose}, patient {p.PATNO})");
            return otp;
        }
    }

    /// <summary>The last OTP issued to a patient (tests read the "SMS" here).</summary>
    public Otp LastOtp(string patno, string purpose = null)
    {
        lock (Gate)
            return Account.Otps.LastOrDefault(o => o.PATNO == patno && (purpose == null || o.PURPOSE == purpose));
    }

    /// <summary>A password as the app sent it (Security.Encrypt(pwd, "1234")), in plain; a value that is no such cipher is taken as plain.</summary>
    public string PlainPassword(string sent) => Crypto.TryDecrypt(sent, Account.PasswordKey) ?? sent;

    /// <summary>A verified, unspent OTP of that purpose for the patient, still in time (a restore without OTP is issued verified); null if none.</summary>
    public Otp VerifiedOtp(string patno, string purpose) =>
        Account.Otps.LastOrDefault(o => o.PATNO == patno && o.PURPOSE == purpose && o.VERIFIED && !o.USED && o.EXPIRES >= Now);
}

public static partial class Api
{
    public const string MsgTwoPatno = "Entered Iqama no is assosiated with two patno.Kindly visit Patient Affairs";
    public const string MsgMobileNotRegistered = "Your mobile no is not registered in our Database,Kindly update it to use our services";

    /// <summary>Body of JallazaUserRegistrationByNID (the app's UserAccount).</summary>
    public class UserAccountBody
    {
        public string PatientID { get; set; }
        public string NationalID { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public DateTime? RegistrationDate { get; set; }
    }

    /// <summary>Body of PATDETL_WEB__Insert and RESET_PASSWORD (the app's PATDETL_WEB_OM).</summary>
    public class PatDetlWebBody
    {
        public string PATNO { get; set; }
        public string PAT_PASSWORD { get; set; }
        public string EMAIL { get; set; }
        public DateTime? REGISTRATION_DATE { get; set; }
    }

    /// <summary>AUTHENTICATION_RESPONSE for a patient (ISAUTHENTICATED true) or a refusal (STATUS only).</summary>
    static object AuthResponse(State s, Patient p, Otp otp, string status, string isOtp = null) => p == null
        ? new { ISAUTHENTICATED = false, STATUS = status, ISOTP = "false", IsDummyPat = false, TODAYSERVERDATE = s.Today.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) }
        : new
        {
            ISAUTHENTICATED = true,
            MOBILENO = p.MOBILE_NO,
            SEQID = otp?.SEQID ?? "",
            SMSSENT = otp == null || isOtp == "false" ? "false" : "true",
            STATUS = status,
            p.PATNO,
            p.EMAIL,
            LAST_LOGIN = p.LAST_LOGIN?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            TODAYSERVERDATE = s.Today.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            SAUDIFLAG = p.P_NAT_CODE == "01" ? "Y" : "N",
            FILEEXPDATE = p.ELIG_EXPIRY_DATE?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            ISCORONA = p.ISCORONA ?? "false",
            ISOTP = isOtp ?? (otp == null ? "false" : "true"),
            p.IsDummyPat,
        };

    static partial void MapAccount(WebApplication app, State s)
    {
        var acc = s.Account;

        app.MapPost("/api/Jallaza/JallazaUserRegistrationByNID", (UserAccountBody b) =>
        {
            if (b == null || string.IsNullOrWhiteSpace(b.NationalID) || string.IsNullOrEmpty(b.Password))
                return Str("Failed");
            Patient p;
            lock (s.Gate)
            {
                var nid = b.NationalID.Trim();
                var files = s.Patients.Where(x => x.P_ID_NO == nid && (string.IsNullOrWhiteSpace(b.PatientID) || x.PATNO == b.PatientID.Trim())).ToList();
                if (files.Count == 0)
                    return Str("iqamanotexist");
                if (files.Count > 1)
                    return Str(MsgTwoPatno);
                p = files[0];
                if (p.HAS_ACCOUNT)
                    return Str("registrationexist");
                if (string.IsNullOrWhiteSpace(p.MOBILE_NO) || p.MOBILE_NO.Trim().Length < 4)
                    return Str(MsgMobileNotRegistered);
                if (p.ELIG_CODE is "9" or "7" or "6")
                    return Str("eligibiltycode" + p.ELIG_CODE);
            }
            var otp = s.IssueOtp(p, "register");
            lock (s.Gate)
            {
                otp.EMAIL = b.Email?.Trim();
                otp.PASSWORD = s.PlainPassword(b.Password);
            }
            return Str(otp.SEQID + "Success" + otp.MOBILENO + "Success" + p.PATNO);
        });

        // "SUCCESS" when the code matches an OTP the stand-in issued (in time, not spent, fewer than OtpTries wrong codes); else "FAILED".
        // A login OTP is spent at once; a registration/restore OTP when the account is created / the password reset (so a retry after "0" works).
        app.MapGet("/api/Jallaza/AuthenticateOTP", (string SEQID, string OTP) =>
        {
            lock (s.Gate)
            {
                var otp = acc.Otps.FirstOrDefault(o => o.SEQID == SEQID?.Trim());
                if (otp == null || otp.USED || otp.FAILS >= acc.OtpTries || s.Now > otp.EXPIRES)
                    return Str("FAILED");
                if (otp.CODE != OTP?.Trim())
                {
                    otp.FAILS++;
                    return Str("FAILED");
                }
                otp.VERIFIED = true;
                if (otp.PURPOSE == "login")
                {
                    otp.USED = true;
                    if (s.Patient(otp.PATNO) is { } p)
                        p.LAST_LOGIN = s.Now;
                }
                return Str("SUCCESS");
            }
        });

        // Creates the account after the registration OTP: "1"; "0" when it can't (no such patient, already registered, OTP not verified).
        app.MapPost("/api/Jallaza/PATDETL_WEB__Insert", (PatDetlWebBody b) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(b?.PATNO?.Trim());
                if (p == null || p.HAS_ACCOUNT || string.IsNullOrEmpty(b.PAT_PASSWORD))
                    return Str("0");
                var otp = s.VerifiedOtp(p.PATNO, "register");
                if (otp == null)
                    return Str("0");
                otp.USED = true;
                p.HAS_ACCOUNT = true;
                p.PASSWORD = s.PlainPassword(b.PAT_PASSWORD);
                p.EMAIL = string.IsNullOrWhiteSpace(b.EMAIL) ? otp.EMAIL : b.EMAIL.Trim();
                Console.WriteLine($"Account created for {p.PATNO} ({p.EMAIL})");
                return Str("1");
            }
        });

        // New password (Security.Encrypt(pwd,"1234")): "1" stored; "0" same as the old one; "-1" no restore request in force for that patient.
        app.MapPost("/api/Jallaza/RESET_PASSWORD", (PatDetlWebBody b) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(b?.PATNO?.Trim());
                if (p == null || !p.HAS_ACCOUNT || string.IsNullOrEmpty(b.PAT_PASSWORD))
                    return Str("-1");
                var otp = s.VerifiedOtp(p.PATNO, "restore");
                if (otp == null)
                    return Str("-1");
                var plain = s.PlainPassword(b.PAT_PASSWORD);
                if (plain == p.PASSWORD)
                    return Str("0");
                otp.USED = true;
                p.PASSWORD = plain;
                Console.WriteLine($"Password of {p.PATNO} reset");
                return Str("1");
            }
        });

        // VERSION = Security.Encrypt(version, TokenKey), URL-encoded; true when it is the current version of that PLATFORM or newer.
        app.MapGet("/api/Jallaza/AuthenticateJallazaAppVersion", (string VERSION, string PLATFORM) =>
        {
            string current;
            lock (s.Gate)
                current = acc.CurrentVersion.FirstOrDefault(v => string.Equals(v.Key, PLATFORM?.Trim(), StringComparison.OrdinalIgnoreCase)).Value;
            if (current == null)
                return Results.BadRequest();
            var version = Crypto.TryDecrypt(VERSION?.Trim(), acc.TokenKey);
            if (version == null)
                return Results.Json(false);
            return Results.Json(Version.TryParse(version.Trim(), out var v) && Version.TryParse(current, out var c)
                ? v >= c
                : version.Trim() == current);
        });

        MapLogin(app, s);
    }

    /// <summary>Login (AuthenticateJallazaUser), restore request (JallazaForgotPassword) and sign-on login (ValidatePatSuccessByNationalIdToken).</summary>
    static void MapLogin(WebApplication app, State s)
    {
        var acc = s.Account;

        // The account holder with that national id: the patient and "" or null and the refusal STATUS.
        (Patient, string) AccountOf(string nationalId, Func<Patient, bool> credential)
        {
            lock (s.Gate)
            {
                var files = s.Patients.Where(x => x.P_ID_NO == nationalId?.Trim()).ToList();
                if (files.Count == 0)
                    return (null, "iqamanotexist");
                var accounts = files.Where(x => x.HAS_ACCOUNT).ToList();
                if (accounts.Count == 0)
                    return (null, "PatientNotRegistered");
                var p = accounts.FirstOrDefault(credential);
                if (p == null)
                    return (null, "patientNIdPassword");
                if (p.ELIG_CODE is "9" or "7" or "6")
                    return (null, "EligibilityExpired");
                return (p, "");
            }
        }

        // A login answer: the session values and a fresh login OTP (sent whatever ISOTP says: the app always asks for it).
        IResult Login(Patient p, string status)
        {
            if (p == null)
            {
                Console.WriteLine("Login refused: " + status);
                return Results.Json(AuthResponse(s, null, null, status));
            }
            var otp = s.IssueOtp(p, "login");
            lock (s.Gate)
                return Results.Json(AuthResponse(s, p, otp, "Success"));
        }

        app.MapPost("/api/Jallaza/AuthenticateJallazaUser", (UserAccountBody b) =>
        {
            var password = s.PlainPassword(b?.Password ?? "");
            var (p, status) = AccountOf(b?.NationalID, x => x.PASSWORD == password);
            return Login(p, status);
        });

        // TOKEN = Encrypt(national id, TokenKey), PASSWORD = Encrypt(SignOnPassword, TokenKey).
        app.MapGet("/api/Jallaza/ValidatePatSuccessByNationalIdToken", (string TOKEN, string PASSWORD) =>
        {
            var nid = Crypto.TryDecrypt(TOKEN?.Trim(), acc.TokenKey);
            if (nid == null || Crypto.TryDecrypt(PASSWORD?.Trim(), acc.TokenKey) != acc.SignOnPassword)
                return Login(null, "patientNIdPassword");
            var (p, status) = AccountOf(nid, _ => true);
            return Login(p, status);
        });

        // Restore request: the patient number and the national id must match an account. ISOTP "true": a restore OTP is sent;
        // "false": no OTP step, the request is granted at once (its SEQID is issued already verified).
        app.MapGet("/api/Jallaza/JallazaForgotPassword", (string PATNO, string NATIONALID) =>
        {
            Patient p;
            lock (s.Gate)
            {
                p = s.Patient(PATNO?.Trim());
                string refusal = p == null ? "patnumbernotexist"
                    : p.P_ID_NO != NATIONALID?.Trim() ? "IquamaMRNMismatch"
                    : !p.HAS_ACCOUNT ? "PatientNotRegistered"
                    : null;
                if (refusal != null)
                    return Results.Json(AuthResponse(s, null, null, refusal));
                if (p.ISOTP == "false")
                {
                    var ticket = new Otp
                    {
                        SEQID = (acc.NextSeqId++).ToString(CultureInfo.InvariantCulture), PATNO = p.PATNO, MOBILENO = p.MOBILE_NO, CODE = "",
                        PURPOSE = "restore", ISSUED = s.Now, EXPIRES = s.Now.AddMinutes(acc.OtpMinutes), VERIFIED = true,
                    };
                    acc.Otps.Add(ticket);
                    Console.WriteLine($"Restore without OTP for {p.PATNO} (SEQID {ticket.SEQID})");
                    return Results.Json(AuthResponse(s, p, ticket, "Success", "false"));
                }
            }
            var otp = s.IssueOtp(p, "restore");
            lock (s.Gate)
                return Results.Json(AuthResponse(s, p, otp, "Success"));
        });
    }
}
