/*
 * Runs a web host whose two upload endpoints check a form file or the raw body text, save the file
 * only when the check returns code 1, and reply with the result.
 */
using Jalrano.FileUpload;
using Jalrano.FileUpload.Models;

// In Development the disk storage writes under ./wwwroot, which must exist when the host starts to be served.
Directory.CreateDirectory("wwwroot");
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddFildUpload(builder.Configuration);

var app = builder.Build();
app.UseRegPlugIns();
app.UseStaticFiles();

app.MapPost("/upload", (IFormFile file, IFileUploadService upload) =>
    Reply(upload, upload.VerifyFile(file))).DisableAntiforgery();
app.MapPost("/upload/base64", async (HttpRequest request, IFileUploadService upload) =>
    Reply(upload, upload.VerifyFile(await new StreamReader(request.Body).ReadToEndAsync())));

app.Run();

static object Reply(IFileUploadService upload, FileResult result)
{
    if (result.MsgCode == 1)
    {
        upload.Save(result.Data);
    }
    // Failed checks may carry no Data, so an empty FileView keeps the reply's shape the same.
    var file = result.Data ?? new FileView();
    return new { result.MsgCode, result.Msg, file.Name, file.FileType, file.Length, file.MD5, file.PathUrl };
}
