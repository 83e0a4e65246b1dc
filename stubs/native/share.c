/* Stand-in for the iOS share plug-in that GameEngine reaches through DllImport("__Internal"):
   it prints the alert and the share sheet that the device would show. */
#include <stdio.h>

typedef struct { const char *title; const char *message; } ConfigStruct;
typedef struct { const char *text; const char *url; const char *image; const char *subject; } SocialSharingStruct;

static const char *or_empty(const char *s) { return s ? s : ""; }

void showAlertMessage(ConfigStruct *conf)
{
	printf("[iOS] alert \"%s\": %s\n", or_empty(conf->title), or_empty(conf->message));
	fflush(stdout);
}

void showSocialSharing(SocialSharingStruct *conf)
{
	printf("[iOS] share sheet: subject \"%s\", text \"%s\", url %s, image %s\n",
		or_empty(conf->subject), or_empty(conf->text), or_empty(conf->url), or_empty(conf->image));
	fflush(stdout);
}
