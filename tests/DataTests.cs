/*
 * Exercises the shared data types: WorkerService's background loop, FileHelper.DirectoryCopy, the
 * VirtualFile tree and its Context lookups, RfVirtualFile's mapping of server JSON, and ShareACL
 * conversion and equality. Each test builds its own objects and temporary folders.
 */
using System;
using System.IO;
using System.Threading;
using Common;
using Newtonsoft.Json;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Counts runs and the most runs in progress at one time, so a test can see whether work ever
    /// overlaps. It can also fail each run after counting it.
    /// </summary>
    private class CountingService : WorkerService
    {
        public int Runs;
        public int MostAtOnce;
        public bool Fails;
        private int _atOnce;

        protected override void DoServiceWork()
        {
            Interlocked.Increment(ref Runs);
            // _atOnce rises on entry and falls after the 5 ms sleep. A value of 2 would mean two
            // DoServiceWork calls overlapped.
            var atOnce = Interlocked.Increment(ref _atOnce);
            MostAtOnce = Math.Max(MostAtOnce, atOnce);
            Thread.Sleep(5);
            Interlocked.Decrement(ref _atOnce);
            // The throw comes after the counters are settled, so failed runs are still counted.
            if (Fails)
            {
                throw new IOException("network down");
            }
        }
    }

    [Fact]
    public void WorkerService_WorksInTheBackgroundUntilStop()
    {
        var service = new CountingService();

        service.Start(TimeSpan.FromMilliseconds(10));
        // With a 10 ms interval, three runs should come well within the 5 second limit.
        Assert.True(SpinWait.SpinUntil(() => service.Runs >= 3, 5000));
        service.Stop();
        Assert.False(service.IsRunning);
        // The first pause lets a run that was in progress finish. The count must then stay the
        // same, which shows that no run starts after Stop.
        Thread.Sleep(100);
        var runs = service.Runs;
        Thread.Sleep(100);
        Assert.Equal(runs, service.Runs);

        // Failed work waits the interval too; a second Start ends the first loop.
        var failing = new CountingService { Fails = true };
        // Each run takes about 5 ms. Without the 100 ms wait after a failure, 250 ms would allow
        // dozens of runs, far above the upper bound of 5.
        failing.Start(TimeSpan.FromMilliseconds(100));
        Thread.Sleep(250);
        failing.Stop();
        Assert.InRange(failing.Runs, 1, 5);

        // Two Starts in a row must leave only one loop running.
        service.Start(TimeSpan.FromMilliseconds(1));
        service.Start(TimeSpan.FromMilliseconds(1));
        Thread.Sleep(100);
        // Resetting after 100 ms measures only the steady state, after the handover from the first
        // loop.
        service.MostAtOnce = 0;
        Thread.Sleep(200);
        service.Stop();
        // A MostAtOnce of 1 means DoServiceWork never ran twice at once, so the first loop had
        // ended.
        Assert.Equal(1, service.MostAtOnce);
    }

    [Fact]
    public void DirectoryCopy_CopiesTheTreeAndRefusesAMissingSource()
    {
        var source = TempFolder.Create();
        Directory.CreateDirectory(Path.Combine(source, "sub"));
        File.WriteAllText(Path.Combine(source, "a.txt"), "a");
        File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
        var target = Path.Combine(TempFolder.Create(), "copy");

        // The target folder "copy" does not exist beforehand, so DirectoryCopy is expected to
        // create it. The true argument includes sub folders.
        FileHelper.DirectoryCopy(source, target, true);
        Assert.Equal("a", File.ReadAllText(Path.Combine(target, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));

        var flat = Path.Combine(TempFolder.Create(), "flat");
        // With false, only the top level is copied and "sub" is left out.
        FileHelper.DirectoryCopy(source, flat, false);
        Assert.False(Directory.Exists(Path.Combine(flat, "sub")));

        // A missing source must throw DirectoryNotFoundException rather than copy nothing.
        Assert.Throws<DirectoryNotFoundException>(() =>
            FileHelper.DirectoryCopy(Path.Combine(source, "missing"), target, true));
    }

    [Fact]
    public void VirtualFile_BuildsATreeToLookUpAndEnumerate()
    {
        var root = new VirtualFile("Root") { InternalName = "root-id", ShareId = "share-1", ManagedShare = new ManagedShare() };
        var report = new VirtualFile("Report.docx");
        var photos = new VirtualFile("Photos");
        root.AddFile(report);
        root.AddFile(photos);
        // Adding report a second time must not add a third child: index 1 is photos, and index 2
        // is not found.
        root.AddFile(report);

        VirtualFile found = null;
        // Lookup by name ignores case.
        Assert.True(root.Context.GetFile("REPORT.DOCX", ref found));
        Assert.Same(report, found);
        Assert.False(root.Context.GetFile("missing", ref found));
        // Lookup by number counts from 0 in the order of adding.
        Assert.True(root.Context.GetFile(1, ref found));
        Assert.Same(photos, found);
        Assert.False(root.Context.GetFile(2, ref found));
        Assert.Same(root, report.Parent);
        // A child takes its ParrentId from the parent's InternalName, and takes the parent's
        // ShareId and the same ManagedShare instance.
        Assert.Equal("root-id", report.ParrentId);
        Assert.Equal("share-1", report.ShareId);
        Assert.Same(root.ManagedShare, report.ManagedShare);

        // found still holds photos, yet two calls succeed, so enumeration runs from Context's own
        // position rather than from found.
        Assert.True(root.Context.GetNextFile(ref found));
        Assert.True(root.Context.GetNextFile(ref found));
        Assert.False(root.Context.GetNextFile(ref found));
        // Past the last child, the call returns false and sets found to null.
        Assert.Null(found);
        // After report is removed, the next call yields photos, the only child left.
        root.Context.Remove(report);
        Assert.True(root.Context.GetNextFile(ref found));
        Assert.Same(photos, found);
        Assert.False(root.Context.IsEmpty());
    }

    [Fact]
    public void RfVirtualFile_TakesTheServersJson()
    {
        // CreationTimeUtc is sent as a tick count. DateTime equality compares ticks only, so the
        // Kind of the result is not checked.
        var created = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        var data = JsonConvert.DeserializeObject<RfVirtualFileJsonData>(
            "{\"Id\":\"f1\",\"Name\":\"a.txt\",\"VersionId\":\"v7\",\"IsDirectory\":false,\"FileSize\":12," +
            "\"ParentId\":\"p1\",\"EditedByUserId\":\"u1\",\"CreationTimeUtc\":" + created.Ticks + "," +
            "\"FileTick\":3,\"ShareTick\":4,\"ShareId\":\"s1\",\"FileLock\":{\"IsLocked\":true,\"LockedBy\":\"u2\"}}");

        var file = new RfVirtualFile(data);
        Assert.Equal("f1", file.InternalName);
        Assert.Equal("a.txt", file.PublicName);
        Assert.Equal("v7", file.UploadName);
        Assert.True(file.IsFile);
        // A file that is not a directory maps to FileAttributes.Archive.
        Assert.Equal(FileAttributes.Archive, file.Attributes);
        Assert.Equal(12, file.EndOfFile);
        Assert.Equal("p1", file.ParrentId);
        Assert.Equal("u1", file.User);
        Assert.Equal(created, file.CreationTime);
        Assert.Equal(3, file.Tick);
        Assert.Equal(4, file.ShareTick);
        Assert.Equal("u2", file.FileLock.LockedBy);

        var folder = new RfVirtualFile(new RfVirtualFileJsonData { IsDirectory = true });
        Assert.False(folder.IsFile);
        Assert.Equal(FileAttributes.Directory, folder.Attributes);
    }

    [Fact]
    public void ShareAcl_ComesFromUserAndGroupAclsAndComparesByShare()
    {
        var fromUser = ShareACL.ToShareAcl(new UserAcl
        {
            UserId = "u1", ShareId = "s1", ByUserId = "owner", AclType = ACLType.Modify,
            ShareRights = ShareShareRights.ShareExternal, FileRights = FileShareRights.ShareExternal
        });
        Assert.Equal("u1", fromUser.AclToken);
        Assert.Equal("owner", fromUser.ByUserId);
        Assert.Equal(ShareShareRights.ShareExternal, fromUser.ShareShareRights);
        Assert.Equal(FileShareRights.ShareExternal, fromUser.FileShareRights);

        // A group ACL uses the group id as its token and "Admin" as the one who granted it.
        var fromGroup = ShareACL.ToShareAcl(new GroupAcl { GroupId = "g1", ShareId = "s1", AclType = ACLType.Owner });
        Assert.Equal("g1", fromGroup.AclToken);
        Assert.Equal("Admin", fromGroup.ByUserId);
        Assert.Equal(ACLType.Owner, fromGroup.AclType);

        // The two ACLs differ in token, type and grantor but share s1, so equality is expected to
        // go by ShareId.
        Assert.Equal(fromUser, fromGroup);
        Assert.NotEqual(fromUser, ShareACL.ToShareAcl(new UserAcl { ShareId = "s2" }));
        // The casts pick each overload; both must turn null into null.
        Assert.Null(ShareACL.ToShareAcl((UserAcl)null));
        Assert.Null(ShareACL.ToShareAcl((GroupAcl)null));
    }
}
