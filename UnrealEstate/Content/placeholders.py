#!/usr/bin/env python3
"""Builds the game's placeholder content into this folder as .xnb files (plus each sheet's frame list).
Images are flat colours, sounds are short silence, DebugFont is DejaVu Sans.
Needs ImageMagick, ffmpeg and the dotnet-mgcb 3.8.3 tool (see README)."""
import os, shutil, subprocess, sys, tempfile

HERE = os.path.dirname(os.path.abspath(__file__))
CARDS = {"ElvenTreehouse": "#2e8b57", "MagicShop": "#6a5acd", "Armory": "#808080", "DwarvenTavern": "#b8860b",
         "EnchantedCastle": "#ff69b4", "HalflingHouse": "#9acd32", "WizardsTower": "#4169e1", "Airship": "#87ceeb",
         "ThievesGuild": "#2f4f4f", "OrcOutpost": "#556b2f", "FairyHouse": "#ee82ee", "GnomishSteamworks": "#cd853f",
         "GoblinBank": "#daa520", "OgreTent": "#8b4513", "TrollBridge": "#696969", "WitchHut": "#800080"}
SCORED = ["HalflingHouse", "MagicShop", "WizardsTower", "Armory", "DwarvenTavern", "ElvenTreehouse", "EnchantedCastle"]

def button(names, size, colour):
    out = []
    for n in names:
        out.append((n, size, colour))
        out.append((n + "_Selected", size, "#ffd700"))
    return out

SHEETS = {
    "Cards1": [("CardBack_Small", (220, 300), "#8b0000"), ("StartToken_Small", (220, 300), "#ffd700")]
              + [(c + "_Small", (220, 300), col) for c, col in CARDS.items()],
    "Buttons": [(n, (120, 120), "#4682b4") for n in ["DocumentIcon", "ExitIcon_Grey", "ExitIcon", "NameIcon"]]
               + [("Gear", (100, 100), "#708090"), ("XButton", (80, 80), "#b22222"),
                  ("SoundIcon_Active", (300, 120), "#3cb371"), ("SoundIcon_Inactive", (300, 120), "#a9a9a9")]
               + button(["MuteButton", "UnMuteButton", "ChangeNameButton", "HowToPlayButton", "WindowedOnButton",
                         "WindowedOffButton", "MainMenuButton"], (300, 120), "#1e90ff")
               + [(n, (360, 80), "#20b2aa") for n in ["EasyButton", "NormalButton", "HardButton"]]
               + button(["ExitButton", "SinglePlayer", "MultiPlayer", "Back", "2Player", "3Player", "4Player",
                         "MainMenu", "PlayAgain"], (360, 80), "#1e90ff")
               + [("TextBox", (300, 60), "#ffffff"), ("KeyboardButtonSmall", (50, 50), "#dcdcdc"),
                  ("KeyboardButtonMedium", (100, 50), "#dcdcdc"), ("KeyboardButtonLarge", (300, 50), "#dcdcdc"),
                  ("Coin_Small", (64, 64), "#ffd700"), ("RulesButton", (80, 120), "#32cd32"),
                  ("RulesButton_Right", (80, 120), "#32cd32"), ("RightGreenArrowButton", (120, 80), "#32cd32"),
                  ("CheckButtonGreen", (80, 80), "#228b22"), ("XButtonRed", (80, 80), "#b22222"),
                  ("BlankScreen", (1280, 720), "#00000000")]
               + button(["OK"], (160, 80), "#228b22"),
    "Instructions": [(n, (800, 440), "#f5deb3") for n in ["RulesPage1", "RulesPage2", "RulesPage3", "RulesPage4",
                                                          "RulesPage5", "InputHelperMouse", "InputHelperPhones"]],
    "LargeCards1": [(c + "_Large", (440, 600), CARDS[c]) for c in
                    ["ElvenTreehouse", "MagicShop", "Armory", "DwarvenTavern", "EnchantedCastle", "HalflingHouse",
                     "Airship", "OrcOutpost", "FairyHouse", "GnomishSteamworks", "GoblinBank", "OgreTent"]],
    "LargeCards2": [(c + "_Large", (440, 600), CARDS[c]) for c in ["WizardsTower", "ThievesGuild", "TrollBridge", "WitchHut"]],
}
for card in SCORED:
    prefix = "Dwarven" if card == "DwarvenTavern" else card
    SHEETS[card + "Score"] = [("%s%d_Small" % (prefix, i), (400, 400), CARDS[card]) for i in range(1, 7)]

TEXTURES = {"PopUpBackground1": ((300, 400), "#3b2f2f"), "PopUpBackground3": ((300, 150), "#3b2f2f"),
            "Logo_MainMenu": ((500, 250), "#daa520"), "Sky_MainMenu": ((1480, 720), "#87ceeb"),
            "Ship": ((300, 150), "#8b4513"), "TableTopTexture": ((1280, 720), "#2e6b2e"),
            "TableTopTexture2": ((1280, 720), "#ffffff"), "Scoreboard": ((300, 140), "#f5f5dc")}
LAYERS = {1: "#c0d8c0", 2: "#90b090", 3: "#608860", 4: "#406040", 5: "#203820"}
SOUNDS = ["CardSelect", "CardSlide", "Trumpet", "Coins", "FlippingNoise", "ButtonClick", "Dealing", "Winner", "Loser",
          "CardFlip", "Score", "BuildBoom", "airship", "Ogre", "BreakingGlass", "fairy", "GoblinBank", "steam", "Troll",
          "witch", "marching", "Crowd", "CoinDrop"]
SONG = "pigs_My4ZJSV_"
FONT = """<?xml version="1.0" encoding="utf-8"?>
<XnaContent xmlns:Graphics="Microsoft.Xna.Framework.Content.Pipeline.Graphics">
  <Asset Type="Graphics:FontDescription">
    <FontName>DejaVu Sans</FontName><Size>24</Size><Spacing>0</Spacing><UseKerning>true</UseKerning>
    <Style>Regular</Style><DefaultCharacter>*</DefaultCharacter>
    <CharacterRegions><CharacterRegion><Start>&#32;</Start><End>&#126;</End></CharacterRegion></CharacterRegions>
  </Asset>
</XnaContent>
"""

def run(*args):
    subprocess.run(args, check=True, stdout=subprocess.DEVNULL)

def pack(frames, max_width=2048):
    x = y = row = 0
    placed = []
    for name, (w, h), colour in frames:
        if x + w > max_width:
            x, y, row = 0, y + row, 0
        placed.append((name, x, y, w, h, colour))
        x, row = x + w, max(row, h)
    return placed, max(p[1] + p[3] for p in placed), y + row

def main():
    work = tempfile.mkdtemp()
    items = []
    for sheet, frames in SHEETS.items():
        placed, width, height = pack(frames)
        draws = []
        for name, x, y, w, h, colour in placed:
            draws += ["-fill", colour, "-draw", "rectangle %d,%d %d,%d" % (x, y, x + w - 1, y + h - 1)]
        run("convert", "-size", "%dx%d" % (width, height), "xc:none", *draws, os.path.join(work, sheet + ".png"))
        with open(os.path.join(HERE, sheet + ".txt"), "w") as f:
            f.write("# name;x;y;width;height\n")
            f.writelines("%s;%d;%d;%d;%d\n" % p[:5] for p in placed)
        items.append(sheet + ".png")
    for name, ((w, h), colour) in TEXTURES.items():
        run("convert", "-size", "%dx%d" % (w, h), "xc:" + colour, os.path.join(work, name + ".png"))
        items.append(name + ".png")
    for n, colour in LAYERS.items():  # hills of one colour each, so that the layers are seen to move
        draws = []
        for i in range(12):
            x = i * 130 + (n * 37) % 90
            top = 720 - 60 * (6 - n) - (i * 53 * n) % 120
            draws += ["-draw", "rectangle %d,%d %d,719" % (x, top, x + 90)]
        run("convert", "-size", "1480x720", "xc:none", "-fill", colour, *draws, os.path.join(work, "Layer_%d_MainMenu.png" % n))
        items.append("Layer_%d_MainMenu.png" % n)
    os.makedirs(os.path.join(work, "Sounds"))
    for name in SOUNDS:
        run("ffmpeg", "-y", "-f", "lavfi", "-i", "anullsrc=r=22050:cl=mono", "-t", "0.2", os.path.join(work, "Sounds", name + ".wav"))
    run("ffmpeg", "-y", "-f", "lavfi", "-i", "anullsrc=r=44100:cl=stereo", "-t", "2", os.path.join(work, "Sounds", SONG + ".wav"))
    with open(os.path.join(work, "DebugFont.spritefont"), "w") as f:
        f.write(FONT)
    bin_dir = os.path.join(work, "bin")
    os.makedirs(bin_dir)
    for tool in ("ffmpeg", "ffprobe"):
        with open(os.path.join(bin_dir, "mgcb-" + tool), "w") as f:
            f.write('#!/bin/sh\nexec %s "$@"\n' % tool)
        os.chmod(os.path.join(bin_dir, "mgcb-" + tool), 0o755)
    lines = ["/outputDir:" + HERE, "/intermediateDir:" + os.path.join(work, "obj"), "/platform:DesktopGL", "/profile:HiDef"]
    for item in items:
        lines += ["/importer:TextureImporter", "/processor:TextureProcessor", "/build:" + item]
    for name in SOUNDS:
        lines += ["/importer:WavImporter", "/processor:SoundEffectProcessor", "/build:Sounds/%s.wav" % name]
    lines += ["/importer:WavImporter", "/processor:SongProcessor", "/processorParam:Quality=Low", "/build:Sounds/%s.wav" % SONG]
    lines += ["/importer:FontDescriptionImporter", "/processor:FontDescriptionProcessor", "/build:DebugFont.spritefont"]
    with open(os.path.join(work, "Content.mgcb"), "w") as f:
        f.write("\n".join(lines) + "\n")
    env = dict(os.environ, PATH=bin_dir + os.pathsep + os.environ["PATH"] + os.pathsep + os.path.expanduser("~/.dotnet/tools"))
    subprocess.run(["mgcb", "/@:Content.mgcb"], cwd=work, env=env, check=True)
    shutil.rmtree(work)

if __name__ == "__main__":
    sys.exit(main())
