// Stand-in for the marking platform's server (its HTTP API), which can't be had here. It is not the
// platform: it answers only the requests WelvaTia makes. Exams (v1 API), papers (marking_new API),
// schools, classes and students live in memory, seeded from a JSON data file; what the client sends
// (score JSON, uploaded files, built papers) is kept in a store folder, and the counts it answers are
// counted from the scores received.
//
//   dotnet run --project stubs/Platform -- --urls http://127.0.0.1:5080 --seed stubs/Platform/seed.json --store /tmp/platform
//
// A request to the root with the API path (and query) in the k12url header is answered as that path
// (route mode). A request without one of the seed's "tokens" (Authorization: Bearer, token or
// k12token header) gets HTTP 401 Unauthorized, which the client's services take for an expired login.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.StaticFiles;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});
var app = builder.Build();
var platform = new Platform(app.Configuration["seed"] ?? throw new ArgumentException("--seed <file> is required"),
    app.Configuration["store"] ?? throw new ArgumentException("--store <folder> is required"));

app.Use((ctx, next) =>
{
    var request = ctx.Request;
    string route = request.Headers["k12url"];
    if (request.Path == "/" && !string.IsNullOrEmpty(route))
    {
        // Route mode: v1 calls put their query into k12url, marking_new calls send it as the query.
        int q = route.IndexOf('?');
        request.Path = "/" + (q < 0 ? route : route[..q]).TrimStart('/');
        string query = string.Join("&", new[] { q < 0 ? "" : route[(q + 1)..], request.QueryString.Value?.TrimStart('?') ?? "" }.Where(s => s.Length > 0));
        request.QueryString = query.Length > 0 ? new QueryString("?" + query) : QueryString.Empty;
    }
    if (!request.Path.StartsWithSegments("/files") && !platform.Tokens.Contains(Platform.TokenOf(request)))
    {
        ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return ctx.Response.WriteAsJsonAsync(new { code = 401, status = 401, msg = "登录失效" });
    }
    return next(ctx);
});
app.UseRouting();

app.MapGet("/v1/exam/info/{id:int}", (int id, HttpRequest r) => platform.Answer(true, platform.FindExam(id), e => new
{
    e.exam_name,
    detect_json = platform.Url(r, e.detect_json),
    title_pic = platform.Urls(r, e.title_pic),
    answer_sheet_xml = platform.Url(r, e.answer_sheet_xml),
    question_structure = platform.Url(r, e.question_structure),
    paper_pic = platform.Urls(r, e.paper_pic),
}));
app.MapGet("/v1/marking/student_list/{id:int}", (int id) => platform.Answer(true, platform.FindExam(id), e => new
{
    school = e.schools.Select(s => new
    {
        s.school_code,
        s.school_name,
        student = s.students.Select(t => new { t.student_id, t.exam_number, t.student_name }),
    }),
}));
app.MapGet("/v1/marking/scan/{id:int}", (int id) => platform.Answer(true, platform.FindExam(id), e => new
{
    list = e.schools.Select(s => new
    {
        s.school_code,
        s.school_name,
        student_count = s.students.Count,
        upload_count = e.UploadCount(s.students),
    }),
}));
app.MapGet("/v1/marking/student_info_list", (int exam_id, string school_codes = null) => platform.Answer(true, platform.FindExam(exam_id), e =>
    e.schools.Where(s => string.IsNullOrEmpty(school_codes) || school_codes.Split(',').Contains(s.school_code))
        .SelectMany(s => s.students)
        .Select(t => new { t.student_id, status = e.Scores.ContainsKey(t.student_id) ? 1 : 0 })));
app.MapGet("/marking_new/scan_detail", (int marking_paper_id) => platform.Answer(false, platform.FindPaper(marking_paper_id), p => p.classes.Count == 0 ? null : new
{
    abnormal_info = 0,
    p.is_divide,
    // The client reads these two as the pages of an arts and of a science sheet.
    liberal_art_count = p.classes.Any(c => p.is_divide == 0 || c.type == 2) ? platform.PageCount(p) : 0,
    science_count = p.classes.Any(c => p.is_divide == 0 || c.type == 1) ? platform.PageCount(p) : 0,
    list = p.classes.Select(c => new
    {
        c.class_id,
        c.class_name,
        c.type,
        total_num = c.students.Count,
        abnormal_num = 0,
        upload_count = p.UploadCount(c.students),
    }),
}));
app.MapGet("/marking_new/paper_detail", (int marking_paper_id, HttpRequest r) => platform.Answer(false, platform.FindPaper(marking_paper_id), p => new
{
    p.exam_name,
    p.examines_way,
    detect_json = platform.Url(r, p.detect_json),
    answer_sheet_xml = platform.Url(r, p.answer_sheet_xml),
    title_pic = platform.Urls(r, p.title_pic),
    paper_json = platform.Url(r, p.paper_json),
    paper_pic = platform.Urls(r, p.paper_pic),
}));
app.MapGet("/marking_new/student_list", (int marking_paper_id) => platform.Answer(false, platform.FindPaper(marking_paper_id), p => new
{
    list = p.classes.SelectMany(c => c.students.Select(t => new
    {
        t.student_id,
        t.student_no,
        t.student_name,
        t.student_code,
        c.class_no,
        c.class_id,
        status = p.Scores.ContainsKey(t.student_id) ? 1 : 0,
    })),
    count = p.Students.Count(),
    exist_empty = p.classes.Any(c => c.students.Count == 0) ? 1 : 0,
}));
app.MapPost("/v1/marking/entry_student_paper", (HttpRequest r) => platform.Entry(r, true, false));
app.MapPost("/v1/marking/entry_student_paper_new", (HttpRequest r) => platform.Entry(r, true, true));
app.MapPost("/marking_new/entry_student_paper", (HttpRequest r) => platform.Entry(r, false, false));
app.MapPost("/marking_new/entry_student_paper_new", (HttpRequest r) => platform.Entry(r, false, true));
app.MapPost("/v1/marking/build_paper", (HttpRequest r) => platform.Build(r, true));
app.MapPost("/marking_new/build_paper", (HttpRequest r) => platform.Build(r, false));
app.MapPost("/single_upload", async (HttpRequest r) =>
{
    var file = r.HasFormContentType ? (await r.ReadFormAsync()).Files.GetFile("File") : null;
    if (file == null)
    {
        return Results.Json(new { status = 400, msg = "没有上传文件" });
    }
    using var data = new MemoryStream();
    await file.CopyToAsync(data);
    string key = platform.Save(data.ToArray(), Path.GetExtension(file.FileName));
    return Results.Json(new { status = 200, msg = "success", data = new { file_key = key, url = platform.Url(r, key) } });
});
app.MapGet("/files/{key}", (string key) => platform.FilePath(key) is string path && File.Exists(path)
    ? Results.File(path, new FileExtensionContentTypeProvider().TryGetContentType(path, out var type) ? type : "application/octet-stream")
    : Results.NotFound());

app.Run();

/// <summary>
/// The platform's data and work: v1 answers carry code (0 = success), marking_new answers status
/// (200 = success); a refused request still gets HTTP 200, because the client reads msg only then.
/// </summary>
class Platform
{
    readonly object _gate = new object();
    readonly string _store;
    readonly Seed _seed;
    public HashSet<string> Tokens { get; }

    public Platform(string seedFile, string store)
    {
        _store = Path.GetFullPath(store);
        Directory.CreateDirectory(Path.Combine(_store, "files"));
        Directory.CreateDirectory(Path.Combine(_store, "scores"));
        Directory.CreateDirectory(Path.Combine(_store, "papers"));
        _seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile));
        Tokens = new HashSet<string>(_seed.tokens);
        // The seed's files are served from the store like uploaded ones, under their own names.
        foreach (ExamBase e in _seed.exams.Concat<ExamBase>(_seed.papers))
        {
            foreach (string name in e.title_pic.Append(e.detect_json).Append(e.answer_sheet_xml).Where(n => !string.IsNullOrEmpty(n)))
            {
                File.Copy(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedFile)), name), FilePath(name), true);
            }
        }
    }

    public static string TokenOf(HttpRequest r)
    {
        string auth = r.Headers.Authorization;
        return new string[] { r.Headers["k12token"], r.Headers["token"], auth?.StartsWith("Bearer ") == true ? auth[7..] : null }
            .FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
    }

    public Exam FindExam(int id) => _seed.exams.FirstOrDefault(e => e.exam_id == id);

    public Paper FindPaper(int id) => _seed.papers.FirstOrDefault(p => p.marking_paper_id == id);

    public IResult Answer<T>(bool v1, T found, Func<T, object> data) where T : class
    {
        if (found == null)
        {
            return Fail(v1, "考试不存在");
        }
        JsonNode body;
        lock (_gate)
        {
            body = JsonSerializer.SerializeToNode(data(found), Json);
        }
        if (body == null)
        {
            return Results.Json(new { status = 220, msg = "数据为空" });
        }
        return v1 ? Results.Json(new { code = 0, msg = "success", data = body }) : Results.Json(new { status = 200, msg = "success", data = body });
    }

    static IResult Fail(bool v1, string msg) => v1 ? Results.Json(new { code = 1, msg }) : Results.Json(new { status = 400, msg });

    /// <summary>
    /// Takes paper_data: one scored paper, a list {"list": [...]}, or with _new {"paper_data": url of
    /// an uploaded list}. Every paper must name a student of its exam; then each is kept as that
    /// student's latest upload and written to scores/.
    /// </summary>
    public async Task<IResult> Entry(HttpRequest r, bool v1, bool viaFile)
    {
        JsonNode node = r.HasFormContentType ? Parse((await r.ReadFormAsync())["paper_data"]) : null;
        if (viaFile)
        {
            string key = KeyOf(node?["paper_data"]?.ToString());
            node = key == null ? null : Parse(File.ReadAllText(FilePath(key)));
        }
        var papers = node?["list"] is JsonArray list ? list.ToList() : new List<JsonNode> { node };
        lock (_gate)
        {
            var found = new List<(ExamBase Exam, int Id, int Student, JsonNode Paper)>();
            foreach (JsonNode paper in papers)
            {
                if (paper is not JsonObject)
                {
                    return Fail(v1, "paper_data 格式错误");
                }
                int id = Int(paper[v1 ? "exam_id" : "exam_paper_id"]), student = Int(paper["student_id"]);
                ExamBase exam = v1 ? FindExam(id) : FindPaper(id);
                if (exam == null || !exam.Students.Any(s => s.student_id == student))
                {
                    return Fail(v1, exam == null ? "考试不存在" : "学生不存在: " + student);
                }
                found.Add((exam, id, student, paper));
            }
            foreach (var f in found)
            {
                f.Exam.Scores[f.Student] = f.Paper;
                File.WriteAllText(Path.Combine(_store, "scores", $"{(v1 ? "v1" : "marking_new")}_{f.Id}_{f.Student}.json"), f.Paper.ToJsonString());
            }
        }
        return v1 ? Results.Json(new { code = 0, msg = "success" }) : Results.Json(new { status = 200, msg = "success" });
    }

    /// <summary>
    /// Records a paper made in the designer for its exam: the uploaded detect_json (each question
    /// with an empty SystemNo gets its QuestionNo as the platform's question id), the paper data,
    /// the page and tag images and the question structure, which exam info and paper_detail then
    /// serve. The form as received is written to papers/.
    /// </summary>
    public async Task<IResult> Build(HttpRequest r, bool v1)
    {
        var form = r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;
        int id = int.TryParse(form[v1 ? "exam_id" : "exam_paper_id"], out int n) ? n : 0;
        ExamBase exam = v1 ? FindExam(id) : FindPaper(id);
        string detect = KeyOf(form["detect_json"]);
        JsonNode template = detect == null ? null : Parse(File.ReadAllText(FilePath(detect)));
        JsonNode paperData = Parse(form["paper_data"]);
        var titles = Keys(form["title_pic"]);
        var pages = Keys(form["paper_pic"]);
        string structure = KeyOf(form["question_structure"]);
        if (exam == null || template?["Sheets"] is not JsonArray sheets || paperData == null || titles.Contains(null) || pages.Contains(null))
        {
            return Fail(v1, exam == null ? "考试不存在" : "detect_json、paper_data 或图片无效");
        }
        foreach (JsonNode sheet in sheets)
        {
            foreach (JsonNode q in Items(sheet, "Objectives").Concat(Items(sheet, "Subjectives")).Where(q => string.IsNullOrEmpty(q["SystemNo"]?.ToString())))
            {
                q["SystemNo"] = q["QuestionNo"]?.ToString();
            }
            foreach (JsonNode g in Items(sheet, "MultSubjectives"))
            {
                var ids = Items(g, "SystemNos").Select(s => s?.ToString()).ToList();
                g["SystemNos"] = new JsonArray(Items(g, "QuestionNos").Select((q, i) => (JsonNode)(i < ids.Count && !string.IsNullOrEmpty(ids[i]) ? ids[i] : q?.ToString())).ToArray());
            }
        }
        lock (_gate)
        {
            exam.detect_json = Save(System.Text.Encoding.UTF8.GetBytes(template.ToJsonString(Json)), ".json");
            exam.paper_json = Save(System.Text.Encoding.UTF8.GetBytes(paperData.ToJsonString(Json)), ".json");
            exam.title_pic = titles;
            exam.paper_pic = pages;
            exam.question_structure = structure;
            File.WriteAllText(Path.Combine(_store, "papers", $"{(v1 ? "v1" : "marking_new")}_{id}.json"),
                JsonSerializer.Serialize(form.ToDictionary(f => f.Key, f => f.Value.ToString()), Json));
        }
        return v1 ? Results.Json(new { code = 0, msg = "success" }) : Results.Json(new { status = 200, msg = "success" });
    }

    /// <summary>Pages per sheet: the template's PaperCount, or its number of Sheets.</summary>
    public int PageCount(ExamBase exam)
    {
        JsonNode template = Parse(File.ReadAllText(FilePath(exam.detect_json)));
        int count = Int(template?["PaperCount"]);
        return count > 0 ? count : Items(template, "Sheets").Count();
    }

    public string Save(byte[] data, string extension)
    {
        string key = Guid.NewGuid().ToString("N") + (Regex.IsMatch(extension ?? "", @"^\.\w{1,5}$") ? extension.ToLowerInvariant() : "");
        File.WriteAllBytes(FilePath(key), data);
        return key;
    }

    public string FilePath(string key) => Regex.IsMatch(key ?? "", @"^[\w.-]+$") ? Path.Combine(_store, "files", key) : null;

    public string Url(HttpRequest r, string key) => string.IsNullOrEmpty(key) ? "" : $"{r.Scheme}://{r.Host}/files/{key}";

    public string Urls(HttpRequest r, List<string> keys) => string.Join(",", keys.Select(k => Url(r, k)));

    /// <summary>The store key of a URL this stand-in handed out, or null.</summary>
    string KeyOf(string url)
    {
        var m = Regex.Match(url ?? "", @"/files/([\w.-]+)$");
        return m.Success && File.Exists(FilePath(m.Groups[1].Value)) ? m.Groups[1].Value : null;
    }

    List<string> Keys(string urls) => (urls ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(KeyOf).ToList();

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static JsonNode Parse(string json)
    {
        try
        {
            return string.IsNullOrWhiteSpace(json) ? null : JsonNode.Parse(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static IEnumerable<JsonNode> Items(JsonNode node, string name) => node?[name] as JsonArray ?? new JsonArray();

    static int Int(JsonNode node) => int.TryParse(node?.ToString(), out int n) ? n : 0;
}

/// <summary>The seed data file: valid tokens, v1 exams and marking_new papers.</summary>
class Seed
{
    public List<string> tokens { get; set; } = new();
    public List<Exam> exams { get; set; } = new();
    public List<Paper> papers { get; set; } = new();
}

/// <summary>What exams and papers share: their files (keys in the store's files/) and the scores received.</summary>
abstract class ExamBase
{
    public string exam_name { get; set; }
    public string detect_json { get; set; }
    public string answer_sheet_xml { get; set; }
    public List<string> title_pic { get; set; } = new();
    public List<string> paper_pic { get; set; } = new();
    public string question_structure { get; set; }
    public string paper_json { get; set; }
    /// <summary>Student id to the last scored paper received for that student.</summary>
    [JsonIgnore] public Dictionary<int, JsonNode> Scores { get; } = new();
    [JsonIgnore] public abstract IEnumerable<Student> Students { get; }

    public int UploadCount(IEnumerable<Student> students) => students.Count(s => Scores.ContainsKey(s.student_id));
}

/// <summary>A TOA exam of the v1 API, its students grouped by school.</summary>
class Exam : ExamBase
{
    public int exam_id { get; set; }
    public List<School> schools { get; set; } = new();
    public override IEnumerable<Student> Students => schools.SelectMany(s => s.students);
}

/// <summary>A TOB paper of the marking_new API, its students grouped by class; type 1 science, 2 arts.</summary>
class Paper : ExamBase
{
    public int marking_paper_id { get; set; }
    public int is_divide { get; set; }
    public int examines_way { get; set; }
    public List<Class> classes { get; set; } = new();
    public override IEnumerable<Student> Students => classes.SelectMany(c => c.students);
}

class School
{
    public string school_code { get; set; }
    public string school_name { get; set; }
    public List<Student> students { get; set; } = new();
}

class Class
{
    public int class_id { get; set; }
    public string class_no { get; set; }
    public string class_name { get; set; }
    public int type { get; set; }
    public List<Student> students { get; set; } = new();
}

class Student
{
    public int student_id { get; set; }
    public string exam_number { get; set; }
    public string student_name { get; set; }
    public string student_no { get; set; }
    public string student_code { get; set; }
}
