// Client script of the site content web parts: expands or collapses a nested list and swaps the
// icon of its toggle link, whose id is the list's id plus "x".
function toggleLayer(id) {
    var list = document.getElementById(id);
    var toggle = document.getElementById(id + "x");

    if (list.style.display == "none") {
        list.style.display = "block";
        toggle.innerHTML = g_strImgChannelOpenHTML;
    }
    else {
        list.style.display = "none";
        toggle.innerHTML = g_strImgChannelClosedHTML;
    }
}
