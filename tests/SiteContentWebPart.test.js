// toggleLayer of src/ClientScripts/SiteContentWebPart.js against a minimal document.
const test = require("node:test");
const assert = require("node:assert");
const fs = require("node:fs");
const path = require("node:path");
const vm = require("node:vm");

test("toggleLayer closes a nested list and opens it again, swapping the icon", () => {
    const list = { style: { display: "block" } };
    const toggle = { innerHTML: "<img src='node-open.gif'>" };
    const elements = { wp_1: list, wp_1x: toggle };
    const window = {
        document: { getElementById: (id) => elements[id] },
        g_strImgChannelOpenHTML: "open",
        g_strImgChannelClosedHTML: "closed",
    };
    vm.createContext(window);
    vm.runInContext(fs.readFileSync(path.join(__dirname, "..", "src", "ClientScripts", "SiteContentWebPart.js"), "utf8"), window);

    window.toggleLayer("wp_1");
    assert.deepStrictEqual([list.style.display, toggle.innerHTML], ["none", "closed"]);
    window.toggleLayer("wp_1");
    assert.deepStrictEqual([list.style.display, toggle.innerHTML], ["block", "open"]);
});
