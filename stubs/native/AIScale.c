/* Stand-in for AIScale.dll, the AI produce-recognition engine: there is no engine here, so
   every request gets a reply saying there is no result. */
const char *AIScaleAPI(const char *postStr)
{
    return "{\"code\":\"0\",\"msg\":\"no recognition engine\",\"result\":[]}";
}
