using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal.Content;
using Game.Terminal.Content.UberCity.AIRS.Labyrinth.Callbacks;
using Game.Terminal.Hacking;
using Game.Terminal.Terminals;
using UnityEngine;
using FileType = Game.Terminal.Terminals.FileDescriptor.FileType;

namespace Start.Prefabs.Terminal
{
    /// <summary>
    /// The terminal content index and its contents, the ScriptableObjects a built game holds:
    /// "RastRoomTerminal" (locked, hacked without a time limit; two emails; an image, a video, a
    /// news file, a program and the hacking game), "StorageTerminal" (locked, hacked against 10
    /// seconds; no emails, no files) and the labyrinth's "LabyrinthTerminal01" to "04" (open; the
    /// program that sets the terminal's story step "terminal_labyrinth_0N" to 2 and goes back to
    /// open that part of the labyrinth's big door). Their texts are in StreamingAssets
    /// ENG_Terminal_Content.json and ENG_&lt;content name&gt;.json.
    /// </summary>
    public static class TerminalContents
    {
        public const string RastRoom = "RastRoomTerminal", Storage = "StorageTerminal";

        public static TerminalContentIndex Index()
        {
            var index = ScriptableObject.CreateInstance<TerminalContentIndex>();
            index.contents = new[] { RastRoomTerminal(), StorageTerminal(), LabyrinthTerminal(1), LabyrinthTerminal(2), LabyrinthTerminal(3), LabyrinthTerminal(4) };
            return index;
        }

        static TerminalContent RastRoomTerminal()
        {
            var content = Content(RastRoom, Hacking(true, 0));
            content.userName = "rast_terminal_user";
            content.emails = new[] { new EmailDescriptor { name = "rast_mail_1" }, new EmailDescriptor { name = "rast_mail_2" } };
            var video = File(FileType.Video, "rast_file_video", Event(1, "rast_notification_video"));
            video.animationsCollection = Rast.Animations("Clip");
            video.mediaName = "Clip";
            var news = File(FileType.News, "rast_file_news", Event(2, "Terminal_News_Opened"));
            news.animationsCollection = News();
            news.mediaName = "News";
            var program = File(FileType.Executable, "rast_file_program");
            program.strParam = "rast_program_done";
            content.files = new[]
            {
                File(FileType.Image, "rast_file_photo", Event(0, "rast_room_terminal", 1)), video, news, program,
                File(FileType.HackingGame, "rast_file_hacking"),
            };
            return content;
        }

        static TerminalContent StorageTerminal()
        {
            var content = Content(Storage, Hacking(true, 10));
            content.userName = "storage_terminal_user";
            return content;
        }

        static TerminalContent LabyrinthTerminal(int number)
        {
            var content = Content("LabyrinthTerminal0" + number, Hacking(false, 0));
            var program = File(FileType.Executable, "labyrinth_file_door", Event(0, "terminal_labyrinth_0" + number, 2));
            program.strParam = "labyrinth_door_part_opened";
            program.fileCallbacks = ScriptableObject.CreateInstance<OpenBigDoorPart>();
            content.files = new[] { program };
            return content;
        }

        static TerminalContent Content(string name, HackingDescriptor hacking)
        {
            var content = ScriptableObject.CreateInstance<TerminalContent>();
            content.name = name;
            content.hacking = hacking;
            content.emails = new EmailDescriptor[0];
            content.files = new FileDescriptor[0];
            content.terminalLogo = Resources.Load<Sprite>("Terminal/" + name + "_logo");
            return content;
        }

        static FileDescriptor File(FileType type, string name, params FileEvent[] onOpen)
        {
            return new FileDescriptor { fileType = type, fileName = name, onOpen = onOpen };
        }

        /// <summary>An on-open event as its asset holds it: 0 sets a story step, 1 launches a notification, 2 notifies an event.</summary>
        static FileEvent Event(int key, string text, int number = 0)
        {
            return JsonUtility.FromJson<FileEvent>("{\"eventValue\":" + key + ",\"strArgument\":\"" + text + "\",\"intArgument\":" + number + "}");
        }

        /// <summary>
        /// One level of the 10x10 grid: the player's node at the top left, a blocker five nodes to
        /// its right and the target six rows under the node before the blocker, so right and
        /// then down win.
        /// </summary>
        static HackingDescriptor Hacking(bool locked, int seconds)
        {
            var level = Level.Create();
            for (int i = 0; i < level.nodes.Length; i++) level.nodes[i] = new NodeDescriptor();
            level.nodes[0].state = Node.State.CURRENT;
            level.nodes[5].state = Node.State.BLOCKER;
            level.nodes[64].state = Node.State.TARGET;
            return new HackingDescriptor { IsLockedComputer = locked, secondsToComplete = seconds, levels = new[] { level } };
        }

        /// <summary>The news clip: its frames show a subtitle, then hide it.</summary>
        static AnimationsCollection News()
        {
            var collection = Rast.Animations("News");
            var frames = collection.animations[0].frames;
            frames[1].triggers = new[] { new SpriteAnimator.AnimationTrigger { stringValue = "News/rast_news_line_1" } };
            frames[3].triggers = new[] { new SpriteAnimator.AnimationTrigger { stringValue = "News_Subtitles_Hide" } };
            collection.animations[0].loopSettings.loopType = SpriteAnimator.LoopSettings.LoopType.Once;
            return collection;
        }
    }
}
